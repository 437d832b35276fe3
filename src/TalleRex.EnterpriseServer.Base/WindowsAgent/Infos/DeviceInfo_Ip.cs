namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// The device's addresses: internal, and external as the portal sees the caller (IPv4, and IPv6 for an IPv6 caller),
/// with the log of how the external address was found when the portal works it out.
/// </summary>
public class DeviceInfo_Ip
{
    public string? InternalIp { get; set; }
    public string? ExternalIp { get; set; }
    public string? ExternalIpV6 { get; set; }
    public string? Log { get; set; }
}
