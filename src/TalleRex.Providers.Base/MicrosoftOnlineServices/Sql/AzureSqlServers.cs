using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

/// <summary>
/// One page of AzureSqlServerItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureSqlServers
{
    [JsonProperty("value")] public AzureSqlServerItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
