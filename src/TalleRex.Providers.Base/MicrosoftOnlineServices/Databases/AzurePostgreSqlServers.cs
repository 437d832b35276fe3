using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;

/// <summary>
/// One page of AzurePostgreSqlServerItem as the Azure Resource Manager lists them.
/// </summary>
public class AzurePostgreSqlServers
{
    [JsonProperty("value")] public AzurePostgreSqlServerItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
