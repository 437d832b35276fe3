using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// The record sets of one DNS zone, of every record type.
/// </summary>
public class AzureDnsRecordSets
{
    [JsonProperty("value")] public AzureDnsRecordSetItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
