using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.OAuth;

namespace TalleRex.EnterpriseServer.Code.Auth;

/// <summary>
/// Service that esAutomationAuthController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IAuthController
{
    /// <summary>
    /// OAuth token endpoint for automation clients: exchanges an authorization code or a refresh
    /// token (by grantType) for an access token.
    /// </summary>
    Task<Result<AuthTokenResponse>> Token(string grantType, string clientId, string clientSecret, string redirectUri, string code, string refreshToken);
}
