namespace TalleRex.Core.Providers.DNS.SimpleDNS.Models;

/// <summary>Body of POST /v2/zones: the zone name and its configuration.</summary>
internal sealed class SimpleDnsZone
{
    public string Name { get; set; } = string.Empty;

    public SimpleDnsZoneConfig? Config { get; set; }
}
