namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle redemption.
/// </summary>
public class DiagnosticBundleRedemption
{
    public DiagnosticBundleRedemptionStatus Status { get; set; }
    public string DownloadUri { get; set; }
    public string FileName { get; set; }
    public long SizeBytes { get; set; }
}
