using System.Text.Json.Serialization;

namespace TalleRex.EnterpriseServer.Base.OAuth;

/// <summary>
/// Successful OAuth 2.0 token response (RFC 6749, 5.1), returned as is to the automation platform,
/// hence the OAuth field names.
/// </summary>
public class AuthTokenResponse
{
    [JsonPropertyName("access_token")]
    public string AccessToken { get; set; }

    [JsonPropertyName("token_type")]
    public string TokenType { get; set; }

    /// <summary>
    /// Lifetime of the access token in seconds.
    /// </summary>
    [JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }

    [JsonPropertyName("refresh_token")]
    public string RefreshToken { get; set; }
}
