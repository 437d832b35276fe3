using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// A Graph error body: {"error": {"code": "...", "message": "..."}}.
    /// </summary>
    public class AzureSecurityApiErrorContent
    {
        [JsonProperty("error")]
        public AzureSecurityApiError? Error { get; set; }
    }

    public class AzureSecurityApiError
    {
        [JsonProperty("code")]
        public string? Code { get; set; }
        [JsonProperty("message")]
        public string? Message { get; set; }
    }
}
