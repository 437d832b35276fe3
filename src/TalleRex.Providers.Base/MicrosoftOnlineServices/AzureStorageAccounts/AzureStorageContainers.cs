using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// One page of the blob containers of a storage account.
/// </summary>
public class AzureStorageContainers
{
    [JsonProperty("value")] public AzureStorageContainerItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
