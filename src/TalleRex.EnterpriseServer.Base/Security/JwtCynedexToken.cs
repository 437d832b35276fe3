using System;

namespace TalleRex.EnterpriseServer.Base.Security;

/// <summary>
/// A JWT that the portal issued to an agent, add-in or device: the token, its validity and, where one was
/// issued with it, the refresh token that renews it.
/// </summary>
public class JwtCynedexToken
{
    public string? Token { get; set; }
    public DateTime Expiration { get; set; }
    public DateTime ValidFrom { get; set; }
    public string? RefreshToken { get; set; }
    public DateTime RefreshTokenExpiration { get; set; }
}
