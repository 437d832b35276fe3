using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Outcome of a sign-in; ErrorCode 0 means success.
/// </summary>
public class SignInStatusModel
{
    [JsonProperty("errorCode")] public int? ErrorCode { get; set; }
    [JsonProperty("failureReason")] public string FailureReason { get; set; }
    [JsonProperty("additionalDetails")] public string AdditionalDetails { get; set; }
}
