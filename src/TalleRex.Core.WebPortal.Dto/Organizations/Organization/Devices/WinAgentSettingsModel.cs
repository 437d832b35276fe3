/*
 * A WinAgent settings entry: ids, name and parent name, whether it is in use, its type and whether
 * device groups are enabled.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class WinAgentSettingsModel
{
	public int Id { get; set; }

	public int ItemId { get; set; }

	public string Name { get; set; }

	public string ParentName { get; set; }

	public bool IsUsed { get; set; }

	public WinAgentSettingsTypeUi Type { get; set; }

	public bool DevicesGroupEnabled { get; set; }
}
