/*
 * Lets a signed-in user view and maintain the automation client for a given connector provider.
 * Each action converts between the UI DTOs and the proxy types with WebMapper or MapEnum and
 * forwards the call to the automation integration proxy. The edit-permission check is delegated to
 * AutomationIntegrationService.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.AutomationIntegration;
using TalleRex.Core.WebPortal.Controllers.AutomationIntegration;
using TalleRex.Core.WebPortal.Dto.AutomationIntegration;
using TalleRex.EnterpriseServer.Base.AutomationIntegration;

namespace TalleRex.Core.WebPortal.Server.Controllers.AutomationIntegration;

/// <summary>
/// Authorize on the class requires an authenticated user for every action, unlike the anonymous
/// auth controller.
/// </summary>
[Authorize]
[ApiController]
[Route("api/AutomationIntegration/[controller]/[action]")]
public class AutomationController : ControllerBaseExt, IAutomationController
{
    private readonly AutomationIntegrationService _automationIntegrationService;

    public AutomationController(
        IProxyProvider proxyProvider,
        AuthorizedUserProvider authorizedUser,
        AutomationIntegrationService automationIntegrationService) : base(proxyProvider, authorizedUser)
    {
        _automationIntegrationService = automationIntegrationService;
    }

    [HttpPost]
    public async Task<AutomationClientUi> GetAutomationClient(AutomationConnectorProviderUi providerType)
    {
        // The UI enum is converted to the server-side AutomationConnectorProvider before the call,
        // and the proxy's client is mapped back to the UI shape.
        var resultUi = await Proxies.AutomationIntegration.GetAutomationClientAsync(providerType.MapEnum<TalleRex.EnterpriseServer.Base.AutomationIntegration.AutomationConnectorProvider>());
        return WebMapper.ToAutomationClientUi(resultUi);
    }

    [HttpPost]
    public async Task<int> AddUpdateAutomationClient(AutomationClientUi automationClient)
    {
        var automationClientProxy = WebMapper.ToAutomationClient(automationClient);
        // The id comes back from the proxy unchanged; whether the call adds or updates is decided
        // there.
        int resultId = await Proxies.AutomationIntegration.AddUpdateAutomationClientAsync(automationClientProxy);

        return resultId;
    }

    [HttpPost]
    public async Task ChangeAutomationClientActiveState(int id, bool isActive)
    {
        await Proxies.AutomationIntegration.ChangeAutomationClientActiveStateAsync(id, isActive);
    }

    [HttpPost]
    public async Task<bool> UserHaveAccessToEditAutomationConnectors()
    {
        // The controller adds no permission logic of its own and returns the service's answer as
        // is.
        bool canEdit = await _automationIntegrationService.UserHaveAccessToEditAutomationConnectors();

        return canEdit;
    }
}
