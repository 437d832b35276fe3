using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;

/// <summary>
/// One page of AzureCosmosDbAccountItem as the Azure Resource Manager lists them.
/// </summary>
public class AzureCosmosDbAccounts
{
    [JsonProperty("value")] public AzureCosmosDbAccountItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
