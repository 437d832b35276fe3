namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The Windows Firewall state a device's agent reports for each network profile.
/// </summary>
public class DeviceInfo_Firewall
{
    public bool IsDomainNetworksEnabled { get; set; }
    public bool IsHomeOrWorkNetworksEnabled { get; set; }
    public bool IsPublicNetworksEnabled { get; set; }
}
