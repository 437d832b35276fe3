namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: one group (organization) of the DEX dashboard ranking, with its device count and average score.
/// </summary>
public class DexDashboardRankingRow
{
    public int OrgItemId { get; set; }
    public string GroupName { get; set; }
    public int DeviceCount { get; set; }
    public double? AvgDexScoreOverall { get; set; }
}
