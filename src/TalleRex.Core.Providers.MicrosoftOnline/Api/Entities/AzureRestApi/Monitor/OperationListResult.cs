/*
 * Holds one page of provider operations from the "value" array, along with the response's
 * "nextLink" string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;

public class OperationListResult
{
    [JsonProperty("nextLink")] public string NextLink { get; set; }

    [JsonProperty("value")] public ProviderOperation[] OperationsList { get; set; }
}
