/*
 * Exposes automation client lookup, add-or-update, activation, and redirect URI checks and
 * building. It awaits the awaitable results of a controller built once from the given automation
 * controller. No Task.Run is used, so each call starts on the caller's thread.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

public class esAutomationIntegration
{
    private readonly Controllers.esAutomationIntegrationController _base;

    public esAutomationIntegration(Code.AutomationIntegration.IAutomationController automationController)
    {
        _base = new Controllers.esAutomationIntegrationController(automationController);
    }

    public async Task<Base.AutomationIntegration.AutomationClient> GetAutomationClientAsync(Base.AutomationIntegration.AutomationConnectorProvider providerType)
    {
        return await _base.GetAutomationClient(providerType);
    }

    public async Task<int> AddUpdateAutomationClientAsync(Base.AutomationIntegration.AutomationClient automationClient)
    {
        return await _base.AddUpdateAutomationClient(automationClient);
    }

    /// <summary>
    /// There is no result, so completion or an exception at the await is the only signal the state
    /// change ran.
    /// </summary>
    public async Task ChangeAutomationClientActiveStateAsync(int id, bool isActive)
    {
        await _base.ChangeAutomationClientActiveState(id, isActive);
    }

    public async Task<bool> ValidateRedirectUriAsync(string clientId, string redirectUri)
    {
        return await _base.ValidateRedirectUri(clientId, redirectUri);
    }

    /// <summary>
    /// clientId, redirectUri and state pass through unchanged; building the returned URI is left to
    /// the controller.
    /// </summary>
    public async Task<string> CreateRedirectUriAsync(string clientId, string redirectUri, string state)
    {
        return await _base.CreateRedirectUri(clientId, redirectUri, state);
    }
}
