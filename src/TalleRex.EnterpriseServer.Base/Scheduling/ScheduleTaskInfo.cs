namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// A kind of task that schedules can run.
/// </summary>
public class ScheduleTaskInfo
{
    public string TaskId { get; set; }
    public string TaskType { get; set; }
    public int RoleId { get; set; }
    public string TaskName { get; set; }
}
