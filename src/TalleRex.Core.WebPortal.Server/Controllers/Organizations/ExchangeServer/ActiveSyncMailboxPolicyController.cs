/*
 * Exposes two authorized POST endpoints under api/Organizations/ExchangeServer that read and
 * update the ActiveSync mailbox policy of the organization identified by orgItemId. Each action
 * passes its arguments unchanged to the injected ActiveSyncMailboxPolicyService and returns its
 * result, so any validation or mapping happens in that service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer;

[Route("api/Organizations/ExchangeServer/[controller]/[action]")]
[ApiController]
[Authorize]
public class ActiveSyncMailboxPolicyController : ControllerBaseExt, IActiveSyncMailboxPolicyController
{
    private readonly ActiveSyncMailboxPolicyService _activeSyncService;

    public ActiveSyncMailboxPolicyController(
        IProxyProvider proxies, 
        AuthorizedUserProvider authorizedUser,
        ActiveSyncMailboxPolicyService activeSyncService) : base(proxies, authorizedUser)
    {
        _activeSyncService = activeSyncService;
    }

    /// <summary>
    /// Reading is also a POST. With [ApiController], the simple orgItemId parameter binds from the
    /// query string.
    /// </summary>
    [HttpPost]
    public async Task<ActiveSyncMailboxPolicyUi> GetActiveSyncPolicy(int orgItemId)
    {
        var result = await _activeSyncService.GetActiveSyncPolicy(orgItemId);
        return result;
    }

    [HttpPost]
    public async Task UpdateActiveSyncPolicy(int orgItemId, ActiveSyncMailboxPolicyUi model)
    {
        // The model is a complex type, so it binds from the request body. orgItemId still comes
        // from the query string.
        await _activeSyncService.UpdateActiveSyncPolicy(orgItemId, model);
    }
}
