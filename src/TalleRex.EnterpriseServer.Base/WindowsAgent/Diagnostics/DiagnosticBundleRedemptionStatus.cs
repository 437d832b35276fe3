namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Outcome of redeeming a diagnostic bundle download link (or of a direct download request): Success / Ready give a
/// download address; PincodeRequired asks for (another) PIN; Expired and Deleted say why the bundle is gone; Invalid is
/// a link that names no bundle.
/// </summary>
public enum DiagnosticBundleRedemptionStatus
{
    Invalid,
    Success,
    Ready,
    PincodeRequired,
    Expired,
    Deleted
}
