namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// Credentials exchanged for a JWT access token and its refresh token.
/// </summary>
public class JwtTokenRequest
{
    public string? Username { get; set; }
    public string? Password { get; set; }
}
