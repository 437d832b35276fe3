namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: one DEX (negative experience) event that the agent reported from the device's event logs; Level is
/// null when the event carries none.
/// </summary>
public class DeviceDexEvent
{
    public DateTime OccurredAt { get; set; }
    public string Category { get; set; }
    public DeviceDexEventSeverity Severity { get; set; }
    public DeviceDexEventLevel? Level { get; set; }
    public string ApplicationName { get; set; }
    public string Summary { get; set; }
    public string Source { get; set; }
    public string Details { get; set; }
}
