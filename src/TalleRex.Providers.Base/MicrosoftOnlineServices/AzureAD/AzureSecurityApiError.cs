using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The code and message of a Graph error body.
/// </summary>
public class AzureSecurityApiError
{
    [JsonProperty("code")]
    public string? Code { get; set; }
    [JsonProperty("message")]
    public string? Message { get; set; }
}
