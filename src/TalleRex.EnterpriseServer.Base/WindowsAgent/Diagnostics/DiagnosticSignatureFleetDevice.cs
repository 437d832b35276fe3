namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic signature fleet device.
/// </summary>
public class DiagnosticSignatureFleetDevice
{
    public int DeviceId { get; set; }
    public Guid DeviceGuid { get; set; }
    public string DeviceName { get; set; }
    public int? OrgItemId { get; set; }
    public int? PackageId { get; set; }
    public string OrganizationName { get; set; }
    public DateTime LastSeenUtc { get; set; }
    public int Count { get; set; }
}
