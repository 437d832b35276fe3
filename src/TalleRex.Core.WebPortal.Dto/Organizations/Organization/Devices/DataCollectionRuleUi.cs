namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// An Azure Monitor data collection rule: the performance counters and event logs it collects
/// (each null when the rule collects none). Id is empty for a new rule.
/// </summary>
public class DataCollectionRuleUi
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string SubscriptionId { get; set; }
    public PerformanceCountersUi PerformanceCounters { get; set; }
    public EventLogsUi EventLogs { get; set; }
}
