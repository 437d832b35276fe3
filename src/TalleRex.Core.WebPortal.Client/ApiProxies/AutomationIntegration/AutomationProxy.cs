/*
 * Client-side implementation of IAutomationController: each method posts its arguments to a
 * hand-written AutomationIntegration/Automation route and returns the deserialized reply. Every
 * operation comes as a pair: a short form, and one that also passes a nullable cancellation token
 * and timeout to the base Post helpers. Both copies hold the same route and body, so a change to
 * one must be repeated in the other.
 */
using TalleRex.Core.WebPortal.Dto.AutomationIntegration;
using TalleRex.Core.WebPortal.Controllers.AutomationIntegration;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.AutomationIntegration;

public class AutomationProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) 
    : ProxyBase<IAutomationController>(httpClientFactory, navigationManager), IAutomationController
{
    /// <summary>
    /// The provider enum value is sent as the whole request body rather than inside an object.
    /// PostNullable is used, so the declared result may be null.
    /// </summary>
    public async Task<AutomationClientUi?> GetAutomationClient(AutomationConnectorProviderUi providerType)
    {
        return (await PostNullable<AutomationClientUi>($"AutomationIntegration/Automation/GetAutomationClient", providerType));
    }
    
    public async Task<AutomationClientUi?> GetAutomationClient(AutomationConnectorProviderUi providerType, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await PostNullable<AutomationClientUi>($"AutomationIntegration/Automation/GetAutomationClient", providerType, cancellationToken, timeout));
    }

    public async Task<int> AddUpdateAutomationClient(AutomationClientUi automationClient)
    {
        return (await Post<int>($"AutomationIntegration/Automation/AddUpdateAutomationClient", automationClient));
    }
    
    public async Task<int> AddUpdateAutomationClient(AutomationClientUi automationClient, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<int>($"AutomationIntegration/Automation/AddUpdateAutomationClient", automationClient, cancellationToken, timeout));
    }

    /// <summary>
    /// The anonymous object takes its property names, id and isActive, from the parameters, so
    /// renaming a parameter changes the body the server receives.
    /// </summary>
    public async Task ChangeAutomationClientActiveState(int id, bool isActive)
    {
        await Post($"AutomationIntegration/Automation/ChangeAutomationClientActiveState", new { id, isActive });
    }
    
    public async Task ChangeAutomationClientActiveState(int id, bool isActive, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"AutomationIntegration/Automation/ChangeAutomationClientActiveState", new { id, isActive }, cancellationToken, timeout);
    }

    /// <summary>
    /// The call has no arguments, but an empty anonymous object is still posted as the body and a
    /// bool is read back.
    /// </summary>
    public async Task<bool> UserHaveAccessToEditAutomationConnectors()
    {
        return (await Post<bool>($"AutomationIntegration/Automation/UserHaveAccessToEditAutomationConnectors", new { }));
    }
    
    public async Task<bool> UserHaveAccessToEditAutomationConnectors(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<bool>($"AutomationIntegration/Automation/UserHaveAccessToEditAutomationConnectors", new { }, cancellationToken, timeout));
    }
}
