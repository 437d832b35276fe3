namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// One rule of the DEX event settings: which event log entries the agent reports and how.
/// </summary>
public class DeviceDexEventRuleUi
{
    public string Category { get; set; }
    public string Channel { get; set; }
    public List<int> EventIds { get; set; } = [];
    public List<string> ProviderNames { get; set; } = [];
    public DeviceDexEventSeverityUi Severity { get; set; }
    public DeviceDexEventLevelUi? MinLevel { get; set; }
}
