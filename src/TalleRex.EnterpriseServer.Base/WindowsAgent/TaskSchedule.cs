namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: task schedule.
/// </summary>
public class TaskSchedule
{
    public bool AutoRun { get; set; }
    public TaskScheduleType ScheduleType { get; set; }
    public DayOfWeek DayOfWeek { get; set; }
    public int DayOfMonth { get; set; }
    public DateTime? StartTime { get; set; }
}
