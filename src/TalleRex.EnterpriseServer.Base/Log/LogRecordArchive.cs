namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// An audit log record read from the audit log archive.
/// </summary>
public class LogRecordArchive
{
    public string RecordID { get; set; }
    public int SeverityID { get; set; }
    public int? UserID { get; set; }
    public string Username { get; set; }
    public int? ItemID { get; set; }
    public string ItemName { get; set; }
    public string SourceName { get; set; }
    public string TaskName { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime FinishDate { get; set; }
    public string ExecutionLog { get; set; }
}
