using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;

/// <summary>
/// The management locks of a subscription (Microsoft.Authorization/locks).
/// </summary>
public class AzureResourceLocks
{
    [JsonProperty("value")] public AzureResourceLockItem[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
