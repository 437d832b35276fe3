using System;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// A refresh token issued for (or redeemed by) a user: the user it belongs to and the token with its expiry, or the
/// reason none was issued.
/// </summary>
public class JwtAuthResult
{
    public JwtAuthResultCode Result { get; set; }
    public string? ErrorMessage { get; set; }
    public string? Username { get; set; }
    public string? RefreshToken { get; set; }
    public DateTime RefreshTokenExpires { get; set; }
}
