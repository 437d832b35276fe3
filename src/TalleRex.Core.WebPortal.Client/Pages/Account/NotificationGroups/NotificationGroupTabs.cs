namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups;

/// <summary>
/// The tabs of the notification group editor, in the order they are shown (NotificationGroupEditTabs);
/// Unknown is never shown as a tab.
/// </summary>
public enum NotificationGroupTabs
{
    Unknown,
    General,
    Devices,
    ScheduledTasks
}
