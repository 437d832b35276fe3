namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;

/// <summary>
/// One record found by an audit log query.
/// </summary>
public class AuditLogRecord
{
    public string Id { get; set; }
    public DateTimeOffset? CreatedDateTime { get; set; }
    public string Operation { get; set; }
    public string UserPrincipalName { get; set; }
}
