namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;

/// <summary>
/// One page of an audit query's records; NextPageToken (null on the last page) asks for the next.
/// </summary>
public class AuditLogRecordsPage
{
    public AuditLogRecord[] Records { get; set; }
    public string NextPageToken { get; set; }
}
