namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// A portal instance found on a web server service: the service, its server and the host names it answers to.
/// </summary>
public class PortalDiscoveryResult
{
    public int ServiceId { get; set; }
    public string ServerName { get; set; } = string.Empty;
    public string[] Hostnames { get; set; } = Array.Empty<string>();
}
