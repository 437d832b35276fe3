namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: device stats yearly summary.
/// </summary>
public class DeviceStatsYearlySummary
{
    public DeviceStatsMeta Meta { get; set; }
    public DeviceStatsDailyPoint[] Daily { get; set; }
    public DeviceStatsMonthlyPoint[] ByMonth { get; set; }
    public DexCriticalEvent[] CriticalIncidents365d { get; set; }
}
