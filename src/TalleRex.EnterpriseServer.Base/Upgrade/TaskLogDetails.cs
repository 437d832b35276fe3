namespace TalleRex.EnterpriseServer.Base.Upgrade;

/// <summary>
/// One record of the last update's log.
/// </summary>
public class TaskLogDetails
{
    public global::System.DateTime StartDate { get; set; }
    public string PreText { get; set; }
    public string ExecutionLog { get; set; }
}
