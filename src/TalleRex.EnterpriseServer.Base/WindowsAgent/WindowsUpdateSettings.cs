namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: windows update settings.
/// </summary>
public class WindowsUpdateSettings
{
    public NoAutoUpdate? NoAutoUpdate { get; set; }
    public WindowsUpdateOptions? AuOptions { get; set; }
    public WindowsUpdateDayOfWeen? ScheduledInstallDay { get; set; }
    public int? ScheduledInstallTime { get; set; }
    public bool? NoAutoRebootWithLoggedOnUsers { get; set; }
    public bool IncludeRecommendedUpdates { get; set; }
    public bool AllowMUUpdateService { get; set; }
    public bool AlwaysAutoRebootAtScheduledTime { get; set; }
    public int AlwaysAutoRebootAtScheduledTimeMinutes { get; set; }
    public bool SetActiveHours { get; set; }
    public int ActiveHoursStart { get; set; }
    public int ActiveHoursEnd { get; set; }
    public bool SetAutoRestartRequiredNotificationDismissal { get; set; }
    public AutoRestartRequiredNotificationDismissalEnum? AutoRestartRequiredNotificationDismissal { get; set; }
    public bool CheckOSVersion { get; set; }
    public bool UseUpdateClassPolicySource { get; set; }
    public bool SetPolicyDrivenUpdateSourceForFeatureUpdates { get; set; }
    public bool SetPolicyDrivenUpdateSourceForQualityUpdates { get; set; }
    public bool SetPolicyDrivenUpdateSourceForDriverUpdates { get; set; }
    public bool SetPolicyDrivenUpdateSourceForOtherUpdates { get; set; }
}
