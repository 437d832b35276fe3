namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// Logical disk data plus its space status.
/// </summary>
public class DiskInfo : AgentSettings.DiskLogical
{
	public DiskSpaceStatus DeviceSpaceStatus { get; set; }
}
