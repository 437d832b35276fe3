/*
 * Reports whether a zone is on Cloudflare, whether it could be reached, its name servers and a
 * status text.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class CloudflareZoneStatusUi
{
    public bool IsCloudflare { get; set; }
    public bool IsAccessible { get; set; }
    public string?[] NameServers { get; set; } = Array.Empty<string>();
    public string Status { get; set; }
}
