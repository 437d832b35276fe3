namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex issue detail.
/// </summary>
public class DexIssueDetail
{
    public DexReason Reason { get; set; }
    public string Text { get; set; }
    public double PointsLost { get; set; }
}
