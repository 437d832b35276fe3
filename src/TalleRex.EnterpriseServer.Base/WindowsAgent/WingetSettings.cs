namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: winget settings.
/// </summary>
public class WingetSettings
{
    public TaskSchedule? TaskSchedule { get; set; }
    public bool AutoRebootWithLoggedUsers { get; set; }
    public bool ShowRestartNotification { get; set; }
    public bool RunUnderUserContext { get; set; }
    public bool RunUserContextOnlyUnderAdministrator { get; set; }
}
