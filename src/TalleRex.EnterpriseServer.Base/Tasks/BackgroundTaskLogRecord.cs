namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// One log record of a background task.
/// </summary>
public class BackgroundTaskLogRecord
{
    public int LogId { get; set; }
    public int TaskId { get; set; }
    public DateTime Date { get; set; }
    public string Text { get; set; }
    public int Severity { get; set; }
    public int TextIdent { get; set; }
    public string ExceptionStackTrace { get; set; }
    public string[] TextParameters { get; set; }
}
