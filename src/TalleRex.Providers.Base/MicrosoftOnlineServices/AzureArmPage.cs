using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// One page of an Azure Resource Manager list; NextLink is null on the last page.
/// </summary>
public class AzureArmPage<T>
{
    [JsonProperty("value")]
    public T[] Value { get; set; }

    [JsonProperty("nextLink")]
    public string NextLink { get; set; }
}
