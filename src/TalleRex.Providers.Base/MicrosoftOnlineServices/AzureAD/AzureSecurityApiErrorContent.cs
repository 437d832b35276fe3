using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A Graph error body: {"error": {"code": "...", "message": "..."}}.
/// </summary>
public class AzureSecurityApiErrorContent
{
    [JsonProperty("error")]
    public AzureSecurityApiError? Error { get; set; }
}
