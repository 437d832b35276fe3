using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: the device counts of the DEX dashboard per score band, how many devices each factor pulls down,
/// the ranking of groups by average score, and the locations to filter by.
/// </summary>
public class DexDashboardAggregates
{
    public int Total { get; set; }
    public int Healthy { get; set; }
    public int Caution { get; set; }
    public int Degraded { get; set; }
    public int Critical { get; set; }
    public int NoScore { get; set; }
    public Dictionary<DexReason, int> FactorCounts { get; set; }
    public DexDashboardRankingRow[] Ranking { get; set; }
    public bool HasMultipleLocations { get; set; }
    public string[] LocationOptions { get; set; }
}
