namespace TalleRex.Connectors.Adobe.Configuration;

/// <summary>
/// Adobe UMAPI endpoints + OAuth token endpoint, plus the scope set requested for tokens.
/// </summary>
public sealed class AdobeOptions
{
    /// <summary>
    /// Token endpoint that receives the client-credentials POST.
    /// </summary>
    public string TokenEndpoint { get; set; } = "https://ims-na1.adobelogin.com/ims/token/v3";

    public string UmapiBaseUrl { get; set; } = "https://usermanagement.adobe.io";

    /// <summary>Scope list posted with every token request.</summary>
    public string Scopes { get; set; } = "openid,AdobeID,user_management_sdk";

    /// <summary>
    /// Not read by the token service shown here.
    /// </summary>
    public int TimeoutSeconds { get; set; } = 100;

    /// <summary>
    /// Seconds before expiry at which a cached token is treated as expiring and refreshed.
    /// </summary>
    public int TokenRefreshSkewSeconds { get; set; } = 60;
    public int ThrottleRetryFallbackSeconds { get; set; } = 60;
    public int ThrottleRetryMaxWaitSeconds { get; set; } = 90;
}
