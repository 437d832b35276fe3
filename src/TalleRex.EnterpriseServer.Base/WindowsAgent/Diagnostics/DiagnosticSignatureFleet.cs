namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic signature fleet.
/// </summary>
public class DiagnosticSignatureFleet
{
    public string Signature { get; set; }
    public int Days { get; set; }
    public int FleetDeviceCount { get; set; }
    public List<DiagnosticSignatureFleetDevice> Devices { get; set; }
    public int VisibleDeviceCount { get; set; }
}
