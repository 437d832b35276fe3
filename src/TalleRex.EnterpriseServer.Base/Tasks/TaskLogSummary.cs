namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// The last log records of a task, up to the asked maximum, with the count of all its records.
/// </summary>
public class TaskLogSummary
{
    public string TaskId { get; set; }
    public int TotalRecords { get; set; }
    public List<BackgroundTaskLogRecord> Records { get; set; }
}
