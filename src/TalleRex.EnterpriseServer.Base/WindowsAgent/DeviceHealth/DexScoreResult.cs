namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex score result.
/// </summary>
public class DexScoreResult
{
    public DexScoreComponents ComponentsMaxLegacy { get; set; }
    public Dictionary<string, DexScoreComponents> ComponentsMaxByAgentTaskVersion { get; set; }
    public int Overall { get; set; }
    public DexBand Band { get; set; }
    public DexReason Reasons { get; set; }
    public DexScoreComponents Components { get; set; }
    public DexScoreComponents ComponentsMax { get; set; }
    public DexReason NoDataReasons { get; set; }
    public string[] TopIssues { get; set; }
    public DexIssueDetail[] IssueDetails { get; set; }
    public bool Suppressed { get; set; }
    public int AvailableWeight { get; set; }
    public double CoverageRatio { get; set; }
}
