namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// Logical disk data plus its space status.
/// </summary>
public class DiskInfo : AgentSettings.DiskLogical
{
	public DiskSpaceStatus DeviceSpaceStatus { get; set; }

	/// <summary>The free space the agent measured (bytes, percentage) and the thresholds it is held to.</summary>
	public long FreeSpace { get; set; }

	public double FreeSpacePercentages { get; set; }

	public string FreeSpacePercentagesFormatted { get; set; }

	public int SelectedDriveSpaceThreshold { get; set; }

	public long? DriveSpaceAlertIgnoreBytes { get; set; }

	/// <summary>The profile's drive-space defaults; set for Windows devices only.</summary>
	public int? DefaultSystemDriveSpaceThreshold { get; set; }

	public bool? DisableSystemDriveSpaceMonitoring { get; set; }

	public int? DefaultNonSystemDriveSpaceThreshold { get; set; }

	public bool? DisableNonSystemDriveSpaceMonitoring { get; set; }
}
