/*
 * An Intune devices profile keyed by a Guid, with name, platforms and technologies as strings, a
 * settings list with no initializer, and a content string.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class IntuneDevicesProfileUi
{
	public string Name { get; set; }

	public string Platforms { get; set; }

	public string Technologies { get; set; }

	public Guid Id { get; set; }

	public List<IntuneDeviceProfileSettingUi> Settings { get; set; }

	public string Content { get; set; }
}
