namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// Whether a domain's DNS zone is served by Cloudflare, whether it can be reached through the
/// account, the zone's status and its name servers.
/// </summary>
public class CloudflareZoneInfo
{
    public bool IsCloudflare { get; set; }
    public bool IsAccessible { get; set; }
    public string Status { get; set; }
    public string[] NameServers { get; set; }
}
