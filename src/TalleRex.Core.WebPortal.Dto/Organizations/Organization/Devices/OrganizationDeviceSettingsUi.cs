/*
 * Organization-wide device settings: orphan period, low-space alert, a ScreenConnect switch,
 * Windows patch management, OS version check, cloud update mode, quality update deferral,
 * deadline, grace and pause values, and drive-space defaults.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class OrganizationDeviceSettingsUi
{
	public int NumberOfDaysBeforeOrphaned { get; set; }

	public int LowSpaceAlert { get; set; }

	public bool ScreenConnectIntegrationEnabled { get; set; }

	public WindowsPatchManagementUi WindowsPatchManagement { get; set; }

	public bool CheckOSVersion { get; set; }

	public CloudUpdateModeEnumUi CloudUpdateTemplateMode { get; set; }

	public int QualityUpdatesDeferralPeriodInDays { get; set; }

	public int DeadlineForQualityUpdatesInDays { get; set; }

	public int DeadlineGracePeriodInDays { get; set; }

	public bool QualityUpdatesPaused { get; set; }
	public bool CloudUpdatesEnabled { get; set; }
	/// <summary>
	/// Unlike the bool flags beside it, DisableCloudUpdatesPause is a string.
	/// </summary>
	public string DisableCloudUpdatesPause { get; set; }

	/// <summary>The profile's drive-space alert defaults (percent free) for system and other drives, and whether each is watched.</summary>
	public int? DefaultSystemDriveSpaceThreshold { get; set; }
	/// <summary>
	/// These nullable defaults share their names and types with the drive-space default fields on
	/// DiskInfo, so null stays distinct from false or zero.
	/// </summary>
	public bool? DisableSystemDriveSpaceMonitoring { get; set; }
	public int? DefaultNonSystemDriveSpaceThreshold { get; set; }
	public bool? DisableNonSystemDriveSpaceMonitoring { get; set; }
}
