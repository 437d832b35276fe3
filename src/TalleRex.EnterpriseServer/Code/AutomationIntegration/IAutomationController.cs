using TalleRex.EnterpriseServer.Base.AutomationIntegration;

namespace TalleRex.EnterpriseServer.Code.AutomationIntegration;

/// <summary>
/// Service that esAutomationIntegrationController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IAutomationController
{
    Task<AutomationClient> GetAutomationClient(AutomationConnectorProvider providerType);

    Task<int> AddUpdateAutomationClient(AutomationClient automationClient);

    Task ChangeAutomationClientActiveState(int id, bool isActive);

    Task<bool> ValidateRedirectUri(string clientId, string redirectUri);

    Task<string> CreateRedirectUri(string clientId, string redirectUri, string state);
}
