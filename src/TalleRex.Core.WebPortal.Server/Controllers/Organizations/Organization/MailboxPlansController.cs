/*
 * Exposes mailbox plan operations as POST endpoints under
 * api/Organizations/Organization/MailboxPlans/{action} for authorized users, and each one forwards
 * to the ExchangeServer proxy supplied by the base class. UI plans are converted with
 * ToExchangeMailboxPlan on the way in and ToExchangeMailboxPlanUi on the way out. When itemId is
 * omitted, most endpoints resolve it through GetAdminOrgItemId, which makes one extra proxy call
 * before the real one. Add, Update and Delete turn an error result code into an exception, while
 * the other calls pass the proxy's result through unchecked.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[ApiController]
[Authorize]
[Route($"api/Organizations/Organization/[controller]/[action]")]
public class MailboxPlansController
    : ControllerBaseExt, IMailboxPlansController
{
    /// <summary>
    /// Only RestampOrganizationMailboxes uses this service; every other endpoint calls the proxies
    /// directly.
    /// </summary>
    private readonly ExchangeMailboxService _mailboxService;

    public MailboxPlansController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        ExchangeMailboxService mailboxService)
        : base(proxies, authorizedUser)
    {
        _mailboxService = mailboxService;
    }

    [HttpPost]
    public async Task<int> AddExchangeMailboxPlan(int? itemId, ExchangeMailboxPlanUi plan)
    {
        // A null itemId is resolved before the add call, so the proxy always receives a concrete
        // organization item. The returned int is checked for an error first and is otherwise
        // handed back to the caller.
        var result = await Proxies.ExchangeServer.AddExchangeMailboxPlanAsync(
            itemId ?? await GetAdminOrgItemId(), plan.ToExchangeMailboxPlan());

        // Error codes become an exception here, so the client never receives a failure code as if
        // it were a valid result.
        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);

        return result;
    }

    [HttpPost]
    public async Task UpdateExchangeMailboxPlan(int? itemId, ExchangeMailboxPlanUi plan)
    {
        var result = await Proxies.ExchangeServer.UpdateExchangeMailboxPlanAsync(
            itemId ?? await GetAdminOrgItemId(), plan.ToExchangeMailboxPlan());

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task DeleteExchangeMailboxPlan(int? itemId, int planId)
    {
        var result = await Proxies.ExchangeServer.DeleteExchangeMailboxPlanAsync(
            itemId ?? await GetAdminOrgItemId(), planId);

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task<ExchangeMailboxPlanUi> GetExchangeMailboxPlan(int? itemId, int planId)
    {
        var exchangeMailboxPlan = await Proxies.ExchangeServer.GetExchangeMailboxPlanAsync(itemId ?? 1, planId);
        return exchangeMailboxPlan.ToExchangeMailboxPlanUi();
    }

    [HttpPost]
    public async Task<ExchangeMailboxPlanUi[]> GetExchangeMailboxPlans(int? itemId)
    {
        var exchangeMailboxPlans = await Proxies.ExchangeServer.GetExchangeMailboxPlansAsync(
            itemId ?? await GetAdminOrgItemId(), false);

        return exchangeMailboxPlans
            .ToArray(WebMapper.ToExchangeMailboxPlanUi);
    }

    [HttpPost]
    public async Task RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId)
    {
        // Restamping is addressed by the two plan ids alone, with no organization item, and no
        // result is checked.
        await Proxies.ExchangeServer.RestampMailboxesAsync(
            sourceMailboxPlanId,
            destinationMailboxPlanId);
    }

    [HttpPost]
    public async Task SetOrganizationDefaultExchangeMailboxPlan(int? itemId, int planId)
    {
        await Proxies.ExchangeServer.SetOrganizationDefaultExchangeMailboxPlanAsync(
            itemId ?? await GetAdminOrgItemId(), planId);
    }

    [HttpPost]
    public async Task RestampOrganizationMailboxes(int orgItemId, int sourcePlanId, int targetPlanId)
    {
        await _mailboxService.RestampOrganizationMailboxes(orgItemId, sourcePlanId, targetPlanId);
    }

    /// <summary>
    /// Asks the proxy for organizations with the arguments 1 and false, and takes the Id of the
    /// first entry. It falls back to 1 when the list is null or empty. For example, a list with Ids
    /// 42 and 7 yields 42.
    /// </summary>
    private async Task<int> GetAdminOrgItemId()
    {
        var orgs = await Proxies.ExchangeServer.GetExchangeOrganizationsAsync(1, false);
        return orgs != null && orgs.Any() ? orgs[0].Id : 1;
    }
}
