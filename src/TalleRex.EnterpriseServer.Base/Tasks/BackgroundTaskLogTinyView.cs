namespace TalleRex.EnterpriseServer.Base.Tasks;

/// <summary>
/// One log record of a background task as the task log pages show it.
/// </summary>
public class BackgroundTaskLogTinyView
{
    public int LogId { get; set; }
    public DateTime Date { get; set; }
    public string Text { get; set; }
    public int Severity { get; set; }
}
