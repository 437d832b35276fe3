/*
 * Client-side implementation of IAutomationAuthController. Each call is sent as an HTTP POST to
 * the AutomationAuth CreateRedirectUri route, with clientId, redirectUri and state wrapped in one
 * anonymous object as the body, and the string reply is returned. The second overload passes a
 * nullable cancellation token and timeout to the same Post call.
 */
using TalleRex.Core.WebPortal.Dto.AutomationIntegration;
using TalleRex.Core.WebPortal.Controllers.AutomationIntegration;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.AutomationIntegration;

public class AutomationAuthProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) 
    : ProxyBase<IAutomationAuthController>(httpClientFactory, navigationManager), IAutomationAuthController
{
    public async Task<string> CreateRedirectUri(string clientId, string? redirectUri, string? state)
    {
        return (await Post<string>($"AutomationIntegration/AutomationAuth/CreateRedirectUri",
            new { clientId, redirectUri, state }));
    }
    
    public async Task<string> CreateRedirectUri(string clientId, string? redirectUri, string? state, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<string>($"AutomationIntegration/AutomationAuth/CreateRedirectUri",
            new { clientId, redirectUri, state }, cancellationToken, timeout));
    }
}
