using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;

/// <summary>
/// One page of AzureMySqlServerItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureMySqlServers
{
    [JsonProperty("value")] public AzureMySqlServerItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
