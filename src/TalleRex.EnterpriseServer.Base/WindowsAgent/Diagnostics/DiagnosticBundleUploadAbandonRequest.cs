namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: gives up the upload of a diagnostic bundle it had begun, saying why.
/// </summary>
public class DiagnosticBundleUploadAbandonRequest
{
    public Guid BundleGuid { get; set; }

    public string Reason { get; set; }
}
