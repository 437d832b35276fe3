using TalleRex.EnterpriseServer.Base.AutomationIntegration;
using TalleRex.EnterpriseServer.Code.AutomationIntegration;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esAutomationIntegration: holds the services that esAutomationIntegration hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esAutomationIntegrationController
{
    private readonly IAutomationController _automationController;

    public esAutomationIntegrationController(IAutomationController automationController)
    {
        _automationController = automationController;
    }

    public Task<AutomationClient> GetAutomationClient(AutomationConnectorProvider providerType) => _automationController.GetAutomationClient(providerType);

    public Task<int> AddUpdateAutomationClient(AutomationClient automationClient) => _automationController.AddUpdateAutomationClient(automationClient);

    public Task ChangeAutomationClientActiveState(int id, bool isActive) => _automationController.ChangeAutomationClientActiveState(id, isActive);

    public Task<bool> ValidateRedirectUri(string clientId, string redirectUri) => _automationController.ValidateRedirectUri(clientId, redirectUri);

    public Task<string> CreateRedirectUri(string clientId, string redirectUri, string state) => _automationController.CreateRedirectUri(clientId, redirectUri, state);
}
