namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device dex event rule.
/// </summary>
public class DeviceDexEventRule
{
    public string Category { get; set; }
    public string Channel { get; set; }
    public List<int> EventIds { get; set; }
    public List<string> ProviderNames { get; set; }
    public DeviceDexEventSeverity Severity { get; set; }
    public DeviceDexEventLevel? MinLevel { get; set; }
}
