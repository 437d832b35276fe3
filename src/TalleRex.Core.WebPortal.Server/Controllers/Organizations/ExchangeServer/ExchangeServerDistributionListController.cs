/*
 * Exposes distribution-list management for an organization as authenticated HTTP POST endpoints,
 * each forwarding its arguments unchanged to ExchangeDistributionListService and returning the
 * service's result as-is. The controller keeps no state beyond that service reference and does no
 * validation, mapping or error handling of its own, so what happens on bad ids, empty arrays or
 * missing models is decided by the service. The proxy provider and authorized user are only handed
 * to ControllerBaseExt, and no action here reads them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer;

/// <summary>
/// URLs resolve to api/Organizations/ExchangeServer/ExchangeServerDistributionList/{method name},
/// because [controller] drops the Controller suffix and [action] takes the method name, so renaming
/// a method changes its URL. [ApiController] adds automatic invalid-model-state responses and
/// binding-source inference, and [Authorize] rejects unauthenticated callers before any action
/// runs.
/// </summary>
[Route("api/Organizations/ExchangeServer/[controller]/[action]")]
[ApiController]
[Authorize]
public class ExchangeServerDistributionListController : ControllerBaseExt, IExchangeServerDistributionListController
{
    /// <summary>
    /// This service is the only dependency that any action uses, and every endpoint delegates to
    /// it.
    /// </summary>
    private readonly ExchangeDistributionListService _exchangeDistributionListService;

    public ExchangeServerDistributionListController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        ExchangeDistributionListService distributionListService)
        : base(proxies, authorizedUser)
    {
        _exchangeDistributionListService = distributionListService;
    }

    [HttpPost]
    public async Task<TablePagedDataUi<DistributionListRow>> GetDistributionListsPaged(DistributionListTableFilter filter)
    {
        // Paging, sorting and filtering all come from the filter object bound from the request;
        // the controller only relays the page the service returns.
        var result = await _exchangeDistributionListService.GetDistributionListsPaged(filter);
        return result;
    }

    [HttpPost]
    public async Task SetLocation(int[] accountIds, int location, int orgItemId)
    {
        // Applies one location value to every account in accountIds through a single service call,
        // scoped to the organization item orgItemId.
        await _exchangeDistributionListService.SetLocation(accountIds, location, orgItemId);
    }

    [HttpPost]
    public async Task SetJournaling(int[] accountIds, int orgItemId, int journalingRuleId, JournalingRuleScopeUi? journalingRuleScope)
    {
        // journalingRuleScope is nullable and is forwarded unchanged, null included, so any
        // default scope is chosen by the service.
        await _exchangeDistributionListService.SetJournaling(accountIds, orgItemId, journalingRuleId, journalingRuleScope);
    }
    [HttpPost]
    public async Task<string> GetDistributionGroupNotes(int orgItemId, int accountId)
    {
        // A read served over POST, like every action here; the notes come back as a plain string.
        string result = await _exchangeDistributionListService.GetDistributionGroupNotes(orgItemId, accountId);
        return result;
    }
    [HttpPost]
    public async Task DeleteDistributionList(int orgItemId, int accountId)
    {
        await _exchangeDistributionListService.DeleteDistributionList(orgItemId, accountId);
    }

    [HttpPost]
    public async Task<int> CreateDistributionList(int orgItemId, DistributionListCreateUi model)
    {
        // Returns the int produced by the service for the new list without change.
        var result = await _exchangeDistributionListService.CreateDistributionList(orgItemId, model);
        return result;
    }

    [HttpPost]
    public async Task<bool> IsImportEnabled()
    {
        var result = await _exchangeDistributionListService.IsImportEnabled();
        return result;
    }

    [HttpPost]
    public async Task<DistributionListEditGeneralUi> GetDistributionListEditGeneralSettings(int distributionListId, int orgItemId, int packageId)
    {
        var result = await _exchangeDistributionListService.GetDistributionListEditGeneralSettings(distributionListId, orgItemId, packageId);
        return result;
    }

    /// <summary>
    /// The getter above takes distributionListId before orgItemId, but this update takes orgItemId
    /// first; both are int, so swapped arguments still compile and silently target the wrong
    /// record.
    /// </summary>
    [HttpPost]
    public async Task UpdateDistributionListGeneralSettings(int orgItemId, int distributionListId, DistributionListEditGeneralUi model)
    {
        await _exchangeDistributionListService.UpdateDistributionListGeneralSettings(orgItemId, distributionListId, model);
    }

    [HttpPost]
    public async Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int distributionListId)
    {
        var result = await _exchangeDistributionListService.GetEmailAddresses(orgItemId, distributionListId);
        return result;
    }

    [HttpPost]
    public async Task UpdateEmailAddresses(int orgItemId, int distributionListId, string[] emailAddresses, string primary)
    {
        // The full address set and the primary address travel together, so the service receives
        // the primary alongside the list in one call.
        await _exchangeDistributionListService.UpdateEmailAddresses(orgItemId, distributionListId, emailAddresses, primary);
    }

    [HttpPost]
    public async Task<DistributionListMailFlowUi> GetDistributionListMailFlowSettings(int distributionListId, int orgItemId)
    {
        var result = await _exchangeDistributionListService.GetDistributionListMailFlowSettings(distributionListId, orgItemId);
        return result;
    }

    /// <summary>
    /// Mail-flow, permissions and member-of calls all put distributionListId before orgItemId,
    /// unlike the general-settings update and email-address calls.
    /// </summary>
    [HttpPost]
    public async Task UpdateDistributionListMailFlowSettings(int distributionListId, int orgItemId, DistributionListMailFlowUi model)
    {
        await _exchangeDistributionListService.UpdateDistributionListMailFlowSettings(distributionListId, orgItemId, model);
    }

    [HttpPost]
    public async Task<DistributionListPermissionsUi> GetDistributionListPermissions(int distributionListId, int orgItemId)
    {
        var result = await _exchangeDistributionListService.GetDistributionListPermissions(distributionListId, orgItemId);
        return result;
    }

    [HttpPost]
    public async Task UpdateDistributionListPermissions(int distributionListId, int orgItemId, DistributionListPermissionsUi model)
    {
        await _exchangeDistributionListService.UpdateDistributionListPermissions(distributionListId, orgItemId, model);
    }

    /// <summary>
    /// packageId is required here and by the matching update, as in the general-settings getter, in
    /// addition to the list and organization ids.
    /// </summary>
    [HttpPost]
    public async Task<DistributionListMemberOfUi> GetDistributionListMemberOf(int distributionListId, int orgItemId, int packageId)
    {
        var result = await _exchangeDistributionListService.GetDistributionListMemberOf(distributionListId, orgItemId, packageId);
        return result;
    }

    [HttpPost]
    public async Task UpdateDistributionListMemberOf(int distributionListId, int orgItemId, int packageId, DistributionListMemberOfUi model)
    {
        await _exchangeDistributionListService.UpdateDistributionListMemberOf(distributionListId, orgItemId, packageId, model);
    }
}
