namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Schedule Task: Guest users report.
/// </summary>
public partial class GuestUsersReport: ScheduleReportBase
{
    /// <summary>
    /// Fields and parameter handling come from ScheduleReportBase; only the task key is set here.
    /// </summary>
    public override string TaskId => "SCHEDULE_TASK_GUEST_USERS_REPORT";
}
