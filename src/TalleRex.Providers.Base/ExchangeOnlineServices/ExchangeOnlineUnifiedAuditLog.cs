namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// One record of Search-UnifiedAuditLog; AuditData holds the record's details as JSON.
/// </summary>
public class ExchangeOnlineUnifiedAuditLog
{
    public string Identity { get; set; }
    public string RecordType { get; set; }
    public DateTime CreationDate { get; set; }
    public string UserIds { get; set; }
    public string Operations { get; set; }
    public string AuditData { get; set; }
    public int ResultIndex { get; set; }
    public int ResultCount { get; set; }
}
