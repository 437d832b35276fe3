namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// An Azure Monitor data collection rule: the performance counters and event logs it collects.
/// </summary>
public class DataCollectionRuleModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public PerformanceCountersModel PerformanceCounters { get; set; }
    public EventLogsModel EventLogs { get; set; }
}
