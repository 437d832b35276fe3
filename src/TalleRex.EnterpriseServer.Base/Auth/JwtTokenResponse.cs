using System;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// An issued (or refreshed) JWT access token with its refresh token, or the reason none was issued.
/// </summary>
public class JwtTokenResponse
{
    public bool Success { get; set; }
    public string? AccessToken { get; set; }
    public DateTime AccessTokenExpires { get; set; }
    public string? RefreshToken { get; set; }
    public DateTime RefreshTokenExpires { get; set; }
    public string? ErrorMessage { get; set; }
}
