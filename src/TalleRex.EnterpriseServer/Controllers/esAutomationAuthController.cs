using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.OAuth;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.AutomationIntegration;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esAutomationAuth: holds the services that esAutomationAuth hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esAutomationAuthController
{
    private readonly IAuthController _authController;
    private readonly IAutomationController _automationController;

    public esAutomationAuthController(IAuthController authController, IAutomationController automationController)
    {
        _authController = authController;
        _automationController = automationController;
    }

    public Task<Result<AuthTokenResponse>> Token(string grantType, string clientId, string clientSecret, string redirectUri, string code, string refreshToken) => _authController.Token(grantType, clientId, clientSecret, redirectUri, code, refreshToken);
}
