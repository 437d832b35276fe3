namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: windows update settings.
/// </summary>
public class WindowsUpdateSettings
{
    /// <summary>The agent turns Windows' automatic updates off (NoAutoUpdate policy value 1).</summary>
    public bool NoAutoUpdate { get; set; }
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
    /// <summary>Whether the update classes take their source from the policy, and which classes do.</summary>
    public WindowsUpdateClassPolicySource? ClassPolicySource { get; set; }
}
