namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis fleet match.
/// </summary>
public class DiagnosisFleetMatch
{
    public string Reference { get; set; }
    public string Signature { get; set; }
    public int DeviceCount { get; set; }
    public int OrgCount { get; set; }
    public DateTime? FirstSeenUtc { get; set; }
}
