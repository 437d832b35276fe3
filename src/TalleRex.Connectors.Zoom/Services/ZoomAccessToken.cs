namespace TalleRex.Connectors.Zoom.Services;

/// <summary>
/// Ergebnis einer Zoom-account_credentials-Tokenanforderung bzw. Cache-Auflösung.
/// </summary>
public sealed record ZoomAccessToken(
    string AccessToken,
    string? GrantedScopes,
    string? ApiUrl,
    DateTimeOffset ExpiresAt,
    bool FromCache,
    long AcquireMs)
{
}
