namespace TalleRex.Core.Providers.DNS.SimpleDNS.Models;

/// <summary>
/// Zone configuration: "Primary" zones carry the default TTL and the servers allowed to transfer
/// or to be notified; "Secondary" zones carry the primary server to transfer from.
/// </summary>
internal sealed class SimpleDnsZoneConfig
{
    public string Type { get; set; } = string.Empty;

    public int? DefaultTtl { get; set; }

    public string[]? AllowZoneTransfer { get; set; }

    public string[]? AlsoNotify { get; set; }

    public string? PrimaryIp { get; set; }
}
