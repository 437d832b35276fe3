/*
 * Exposes one signed-in POST endpoint that returns the current system alerts by delegating to
 * SystemAlertsService. That service is injected next to the proxy and user providers, which go to
 * the base controller.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.SystemAlerts;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers;

[ApiController]
[Route("api/[controller]/[action]")]
[Authorize]
public class SystemAlertsController : ControllerBaseExt, ISystemAlertsController {

    private readonly SystemAlertsService _systemAlertsService;

    public SystemAlertsController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        SystemAlertsService systemAlertsService
    ) : base(proxies, authorizedUser) {
        _systemAlertsService = systemAlertsService;
    }

    [HttpPost]
    public async Task<SystemAlertsResponse> GetSystemAlerts() {
        // The service's response is returned as is, with no filtering or mapping in the
        // controller.
        var alerts = await _systemAlertsService.GetSystemAlertsAsync();

        return alerts;
    }

}
