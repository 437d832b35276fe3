namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex critical event.
/// </summary>
public class DexCriticalEvent
{
    public DateTime OccurredAt { get; set; }
    public DateTime? ReportedAt { get; set; }
    public string Category { get; set; }
    public string Channel { get; set; }
    public string ApplicationName { get; set; }
    public string Summary { get; set; }
}
