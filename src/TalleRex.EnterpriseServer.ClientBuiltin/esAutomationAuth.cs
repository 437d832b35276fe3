/*
 * Exposes one token call: it builds its controller from an auth and automation controller and
 * awaits that controller's own awaitable result directly, without moving work to a pool thread.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

public class esAutomationAuth
{
    private readonly Controllers.esAutomationAuthController _base;

    public esAutomationAuth(Code.Auth.IAuthController authController,
        Code.AutomationIntegration.IAutomationController automationController)
    {
        _base = new Controllers.esAutomationAuthController(authController, automationController);
    }

    public async Task<Base.Common.Result<Base.OAuth.AuthTokenResponse>> TokenAsync(string grantType, string clientId, string clientSecret, string redirectUri, string code, string refreshToken)
    {
        // All six strings are passed in order to one call.
        return await _base.Token(grantType, clientId, clientSecret, redirectUri, code, refreshToken);
    }
}
