using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The last sign-in of one application's service principal (Graph beta reports/servicePrincipalSignInActivities).
/// </summary>
public class AppSignInActivityItem
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("appId")]
    public string AppId { get; set; }

    [JsonProperty("lastSignInActivity")]
    public SignInActivity LastSignInActivity { get; set; }

    /// <summary>
    /// When the service principal last signed in; null when it never did (or it is not known).
    /// </summary>
    public class SignInActivity
    {
        [JsonProperty("lastSignInDateTime")]
        public DateTimeOffset? LastSignInDateTime { get; set; }

        [JsonProperty("lastSignInRequestId")]
        public string LastSignInRequestId { get; set; }
    }
}
