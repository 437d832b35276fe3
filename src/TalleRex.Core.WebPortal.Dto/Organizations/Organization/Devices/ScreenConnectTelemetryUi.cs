/*
 * One ScreenConnect session event: a name, its time and its event type.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class ScreenConnectTelemetryUi
{
	public string Name { get; set; }

	public DateTime Time { get; set; }

	public SCHostSessionEventTypeUi Type { get; set; }
}
