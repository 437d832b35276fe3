/*
 * Holds Windows Update policy choices. It mixes nullable fields that can stay unset with plain
 * booleans and ints that start at false or zero.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class WindowsUpdateSettingsUi
{
    /// <summary>
    /// These first five nullable fields let "not set" differ from any chosen value, including false
    /// or zero.
    /// </summary>
    public NoAutoUpdate? NoAutoUpdate { get; set; }
    public WindowsUpdateOptionsUi? AuOptions { get; set; }
    public WindowsUpdateDayOfWeenUi? ScheduledInstallDay { get; set; }
    public int? ScheduledInstallTime { get; set; }
    public bool? NoAutoRebootWithLoggedOnUsers { get; set; }
    public bool IncludeRecommendedUpdates { get; set; }
    public bool AllowMUUpdateService { get; set; }
    public bool AlwaysAutoRebootAtScheduledTime { get; set; }
    public int AlwaysAutoRebootAtScheduledTimeMinutes { get; set; }
    public bool SetActiveHours { get; set; }
    /// <summary>
    /// Start and end are plain ints, and nothing here checks their range.
    /// </summary>
    public int ActiveHoursStart { get; set; }
    public int ActiveHoursEnd { get; set; }
    public bool SetAutoRestartRequiredNotificationDismissal { get; set; }
    /// <summary>
    /// Nullable and kept beside its Set flag, so the value can be absent whether or not that flag
    /// is on.
    /// </summary>
    public AutoRestartRequiredNotificationDismissalEnumUi? AutoRestartRequiredNotificationDismissal { get; set; }
    public bool CheckOSVersion { get; set; }
    public bool UseUpdateClassPolicySource { get; set; }
    public bool SetPolicyDrivenUpdateSourceForFeatureUpdates { get; set; }
    public bool SetPolicyDrivenUpdateSourceForQualityUpdates { get; set; }
    public bool SetPolicyDrivenUpdateSourceForDriverUpdates { get; set; }
    public bool SetPolicyDrivenUpdateSourceForOtherUpdates { get; set; }
}
