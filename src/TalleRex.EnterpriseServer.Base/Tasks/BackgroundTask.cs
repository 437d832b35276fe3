namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// A running or finished background task with its progress and, when asked for, its log records.
/// </summary>
public class BackgroundTask
{
    public string TaskId { get; set; }
    public int ScheduleId { get; set; }
    public string Source { get; set; }
    public string TaskName { get; set; }
    public string ItemName { get; set; }
    public DateTime StartDate { get; set; }
    public int IndicatorCurrent { get; set; }
    public int IndicatorMaximum { get; set; }
    public BackgroundTaskStatus Status { get; set; }
    public bool Completed { get; set; }
    public int Severity { get; set; }
    public bool PauseAble { get; set; }
    public List<BackgroundTaskLogRecord> Log { get; set; }
}
