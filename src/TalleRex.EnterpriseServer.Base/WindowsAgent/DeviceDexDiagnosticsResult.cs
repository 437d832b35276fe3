namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device dex diagnostics result: the page of devices and the count of all that the filter takes.
/// </summary>
public class DeviceDexDiagnosticsResult
{
    public int Count { get; set; }
    public List<DeviceDexDiagnostic> Items { get; set; }
}
