using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: one device row of the DEX dashboard, with the score, band and top issue of its last report.
/// </summary>
public class DeviceDexDiagnostic
{
    public int DeviceId { get; set; }
    public Guid Guid { get; set; }
    public string Name { get; set; }
    public bool Online { get; set; }
    public string OrganizationName { get; set; }
    public int OrgItemId { get; set; }
    public string LocationName { get; set; }
    public string CurrentUser { get; set; }
    public string OsCaption { get; set; }
    public int? DexScoreOverall { get; set; }
    public DexBand? DexBand { get; set; }
    public short? TopIssueFactor { get; set; }
    public string TopIssueText { get; set; }
    public DexRollupIssue? RollupIssue { get; set; }
    public string ScreenConnectId { get; set; }
    public bool ScreenConnectIntegration { get; set; }
}
