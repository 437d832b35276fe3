using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;

/// <summary>
/// One management event of a subscription's activity log, with the fields the client selects.
/// </summary>
public class AzureActivityLogEvent
{
    public DateTime? EventTimestamp { get; set; }
    public string Caller { get; set; }
    public string Level { get; set; }
    public string ResourceGroupName { get; set; }
    public string ResourceId { get; set; }
    public string CorrelationId { get; set; }
    public LocalizableString OperationName { get; set; }
    public LocalizableString Status { get; set; }
    public LocalizableString SubStatus { get; set; }
    public LocalizableString ResourceType { get; set; }
    public LocalizableString EventName { get; set; }
    public LocalizableString Category { get; set; }
}
