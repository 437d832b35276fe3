namespace TalleRex.Connectors.Google.Services;

/// <summary>
/// An access token for a Google service account, fresh from the token endpoint or from the cache.
/// </summary>
public sealed record GoogleAccessToken(
    string AccessToken,
    IReadOnlyList<string> GrantedScopes,
    DateTimeOffset ExpiresAt,
    bool FromCache,
    long AcquireMs);
