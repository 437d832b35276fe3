namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;

/// <summary>
/// A Microsoft Purview audit log query (Graph security/auditLog/queries); the records are read by its Id.
/// </summary>
public class AuditLogQuery
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public DateTimeOffset? FilterStartDateTime { get; set; }
    public DateTimeOffset? FilterEndDateTime { get; set; }
    public string Status { get; set; }
}
