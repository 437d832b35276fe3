using Newtonsoft.Json;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// The security recommendations the Defender for Endpoint API returned ("value"), or the error it
    /// answered with instead (HasErrors, Url, ErrorStatusCode, ErrorResponseContent).
    /// </summary>
    public class WindowsDefenderAtpRecommendationsJson : RestApiErrorModel
    {
        [JsonProperty("value")] public WindowsDefenderAtpRecommendationJson[] Items { get; set; }
    }
}
