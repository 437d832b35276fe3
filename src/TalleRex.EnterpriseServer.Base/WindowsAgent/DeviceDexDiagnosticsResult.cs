namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device dex diagnostics result.
/// </summary>
public class DeviceDexDiagnosticsResult
{
    public int Count { get; set; }
}
