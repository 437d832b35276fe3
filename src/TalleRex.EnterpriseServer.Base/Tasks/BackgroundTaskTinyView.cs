namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// The light view of a background task that the task log pages read, with one page of log records.
/// </summary>
public class BackgroundTaskTinyView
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
    public List<BackgroundTaskLogTinyView> Log { get; set; }
}
