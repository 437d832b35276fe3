/*
 * Pairs a task schedule with four on/off flags covering reboot with logged-on users, restart
 * notification and user-context runs.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class WingetSettingsUi
{
    public TaskScheduleUi TaskSchedule { get; set; }
    public bool AutoRebootWithLoggedUsers { get; set; }
    public bool ShowRestartNotification { get; set; }
    public bool RunUnderUserContext { get; set; }
    public bool RunUserContextOnlyUnderAdministrator { get; set; }
}
