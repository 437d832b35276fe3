using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// The DNS zones of a subscription (Microsoft.Network/dnszones).
/// </summary>
public class AzureDnsZones
{
    [JsonProperty("value")] public AzureDnsZoneItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
