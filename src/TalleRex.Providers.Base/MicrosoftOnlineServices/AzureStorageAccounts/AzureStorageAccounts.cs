using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// One page of the storage accounts of a subscription (Microsoft.Storage/storageAccounts).
/// </summary>
public class AzureStorageAccounts
{
    [JsonProperty("value")] public AzureStorageAccountsItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
