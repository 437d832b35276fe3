/*
 * Maps an operation's status and, when the response includes one, its error object.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

public class OperationResult
{
    [JsonProperty("status")] public AsyncOperationStatus Status { get; set; }

    [JsonProperty("error")] public AzureRestApiError? Error { get; set; }
}
