/*
 * One device row on a settings page: ids, name, Guid, item and package ids, an optional setting
 * id, device type, last heartbeat and connect status.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class SettingsPageDeviceRow
{
	public int Id { get; set; }

	public string Name { get; set; }

	public Guid Guid { get; set; }

	public int ItemId { get; set; }

	public int PackageId { get; set; }

	public int? SettingId { get; set; }

	public DeviceTypeUi DeviceType { get; set; }

	public DateTime LastHeartbeat { get; set; }

	public DeviceConnectStatusUi ConnectStatus { get; set; }
}
