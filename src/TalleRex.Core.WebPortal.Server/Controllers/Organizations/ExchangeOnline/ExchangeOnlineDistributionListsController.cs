/*
 * Serves Exchange Online distribution group management for an organization over authorized HTTP
 * POST actions. Most actions map UI DTOs to provider types through WebMapper, call the matching
 * Proxies.ExchangeOnline method with the organization item id, and map any result back for the
 * client. Paged table rows come from the injected EODistributionListService instead of the proxy.
 * The import pair first lists on-premises distribution lists that have no online counterpart
 * through Proxies.ExchangeServer, then sends the chosen accounts to Exchange Online. No state is
 * kept between requests beyond the injected service and the base class's proxies and authorized
 * user.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;

/// <summary>
/// The [controller] token resolves to the class name without its Controller suffix and [action] to
/// the method name, so a call looks like POST
/// api/Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/GetDistributionGroup;
/// [ApiController] binds complex parameters from the request body.
/// </summary>
[Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
[ApiController]
[Authorize]
public class ExchangeOnlineDistributionListsController : ControllerBaseExt, IExchangeOnlineDistributionListsController
{
    private readonly EODistributionListService _eODistributionListService;
    /// <summary>
    /// Proxies and the authorized user are handed to ControllerBaseExt, which exposes the Proxies
    /// used by the actions; only the list service is held here.
    /// </summary>
    public ExchangeOnlineDistributionListsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, EODistributionListService eODistributionListService)
        : base(proxies, authorizedUser)
    {
        _eODistributionListService = eODistributionListService;
    }

    [HttpPost]
    public async Task<EODistributionGroupGeneralSettings> GetExchangeOnlineDistributionGroupGeneralSettings(int itemId, string name)
    {
        var providerResult = await Proxies.ExchangeOnline.GetDistributionGroupGeneralSettingsAsync(itemId, name);

        var result = WebMapper.ToEODistributionGroupGeneralSettings(providerResult);

        return result;
    }

    [HttpPost]
    public async Task<string> GetExchangeOnlineDistributionGroupNotes(int itemId, string identity)
    {
        // Notes are read from the same general settings call used above, with identity passed
        // where that call takes a group name.
        var generalSettings = WebMapper.ToEODistributionGroupGeneralSettings(
            await Proxies.ExchangeOnline.GetDistributionGroupGeneralSettingsAsync(itemId, identity));

        // A group without notes yields an empty string rather than null, so clients never receive
        // a null body here.
        return generalSettings.Notes == null ? string.Empty : generalSettings.Notes.ToString()!;
    }

    [HttpPost]
    public async Task<List<ExchangeAccountUi>> GetExchangeOnlineAccounts(int itemId, string accountType)
    {
        var providerResult = await Proxies.ExchangeOnline.GetExchangeOnlineAccountsAsync(itemId, accountType);

        // The accountType string is passed to the proxy unchanged, and each returned account is
        // mapped one by one, keeping the provider's order.
        var result = providerResult.Select(item => WebMapper.ToExchangeAccountUi(item)).ToList();

        return result;
    }

    [HttpPost]
    public async Task SetDistributionGroupGeneralSettings(int itemId, EODistributionGroupGeneralSettings generalSettings)
    {
        var dg = WebMapper.ToExchangeOnlineDistributionGroupGeneralSettings(generalSettings);

        await Proxies.ExchangeOnline.SetDistributionGroupGeneralSettingsAsync(itemId, dg);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineDistributionListRowPaged(EODListTablePagedFilter filter)
    {
        // Filtering, sorting and paging all happen in the service; the controller only forwards
        // the filter and returns its page.
        var result = await _eODistributionListService.GetExchangeOnlineDistributionListPaged(filter);
        return result;
    }

    [HttpPost]
    public async Task<List<ExchangeOnlineEmailAddressUi>> GetExchangeOnlineEmailAdresses(int orgItemId, string identity)
    {
        var providerResult = await Proxies.ExchangeOnline.GetDistributionGroupEmailAdressesAsync(orgItemId, identity);

        var result = providerResult.Select(item => WebMapper.ToExchangeOnlineEmailAddressUi(item)).ToList();

        return result;
    }

    [HttpPost]
    public async Task SetDistributionGroupEmailAddresses(int orgItemId, string identity, ExchangeOnlineEmailAddressUi[] eOEmailAddresses)
    {
        // Every UI address is converted before the single proxy call, so the whole array goes to
        // Exchange Online in one request.
        var eOEmailAddressesConverted = eOEmailAddresses.Select(item => WebMapper.ToExchangeOnlineEmailAddress(item)).ToArray();

        await Proxies.ExchangeOnline.SetDistributionGroupEmailAdressesAsync(orgItemId, identity, eOEmailAddressesConverted);
    }

    [HttpPost]
    public async Task<EOMailFlowUi> GetDistributionGroupMailFlow(int orgItemId, string name)
    {
        var providerResult = await Proxies.ExchangeOnline.GetDistributionGroupMailFlowAsync(orgItemId, name);

        var result = WebMapper.ToEOMailFlowUi(providerResult);

        return result;
    }

    [HttpPost]
    public async Task<EOAccount> GetDistributionGroup(int orgItemId, string name)
    {
        var providerResult = await Proxies.ExchangeOnline.GetDistributionGroupAsync(orgItemId, name);

        var result = WebMapper.ToEOAccount(providerResult);

        return result;
    }

    [HttpPost]
    public async Task SetDistributionGroupMailFlow(int orgItemId, string name, EOMailFlowUi mailFlowUi)
    {
        var mailFlow = WebMapper.ToExchangeOnlineDistributionGroupMailFlow(mailFlowUi);

        await Proxies.ExchangeOnline.SetDistributionGroupMailFlowAsync(orgItemId, name, mailFlow);
    }

    [HttpPost]
    public async Task<EOAccount[]> GetDistributionGroupMemberOf(int orgItemId, string name)
    {
        var providerResult = await Proxies.ExchangeOnline.GetDistributionGroupMemberOfAsync(orgItemId, name);

        var result = providerResult.Select(item => WebMapper.ToEOAccount(item)).ToArray();

        return result;
    }

    [HttpPost]
    public async Task SetDistributionGroupMemberOf(int orgItemId, string name, EODistributionGroupMemberOfUpdate groupMemberOfUpdate)
    {
        var groupUpdate = WebMapper.ToExchangeOnlineDistributionGroupMemberOfUpdate(groupMemberOfUpdate);

        await Proxies.ExchangeOnline.SetDistributionGroupMemberOfAsync(orgItemId, name, groupUpdate);
    }


    [HttpPost]
    public async Task<EODistributionGroupPermissions> GetDistributionGroupPermissions(int orgItemId, string name)
    {
        var providerResult = await Proxies.ExchangeOnline.GetDistributionGroupPermissionsAsync(orgItemId, name);

        var result = WebMapper.ToEODistributionGroupPermissions(providerResult);

        return result;
    }

    [HttpPost]
    public async Task SetDistributionGroupPermissions(int orgItemId, string name, EODistributionGroupPermissions groupPermissions)
    {
        var groupUpdate = WebMapper.ToExchangeOnlineDistributionGroupPermissions(groupPermissions);

        await Proxies.ExchangeOnline.SetDistributionGroupPermissionsAsync(orgItemId, name, groupUpdate);
    }

    [HttpPost]
    public async Task CreateDistributionGroup(int orgItemId, EOCreateDistributionGroup distributionGroup)
    {
        var createDistributionGroup = WebMapper.ToExchangeOnlineCreateDistributionGroup(distributionGroup);

        await Proxies.ExchangeOnline.CreateDistributionGroupAsync(orgItemId, createDistributionGroup);
    }

    [HttpPost]
    public async Task DeleteDistributionGroup(int orgItemId, string identity)
    {
        await Proxies.ExchangeOnline.DeleteDistributionGroupAsync(orgItemId, identity);
    }

    [HttpPost]
    public async Task<ExchangeAccountUi[]> GetDistributionGroupImport(int itemId)
    {
        // An item id of 0 returns an empty array at once, without calling either proxy.
        if (itemId == 0)
        {
            return Array.Empty<ExchangeAccountUi>();
        }

        // Both collections start empty so that a null response from either proxy leaves nothing to
        // compare instead of causing a null dereference below.
        var onPremiseGroupsPageItems = Array.Empty<Providers.Base.HostedSolution.ExchangeAccount>();
        var onlineGroupsItems = new List<Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupTableItem>();

        // The account type is sent as the enum's numeric value in string form, and a start of 0
        // with int.MaxValue rows asks for every on-premises distribution list in one page.
        var onPremiseGroups = await Proxies.ExchangeServer.GetAccountsPagedAsync(itemId, $"{(int)Providers.Base.HostedSolution.ExchangeAccountType.DistributionList}", null, null, null, 0, int.MaxValue, false, -1);

        if (onPremiseGroups != null)
        {
            onPremiseGroupsPageItems = onPremiseGroups.PageItems;
        }

        // Online groups are fetched the same way, from row 0 with int.MaxValue rows, so the
        // comparison below sees the full list.
        var onlineGroups = await Proxies.ExchangeOnline.GetExchangeOnlineDistributionGroupsAsync(itemId, null, null, null, 0, int.MaxValue);

        if (onlineGroups != null)
        {
            onlineGroupsItems = onlineGroups.Items;
        }

        // An on-premises group is kept only when no online group has the same DisplayName under a
        // case-insensitive invariant comparison; for example on-premises Sales and HR against
        // online sales leaves only HR. Each on-premises group is checked against every online
        // group.
        var importDistributionGroups = onPremiseGroupsPageItems.Where(pg => onlineGroupsItems.All(og => !og.DisplayName.Equals(pg.DisplayName, StringComparison.InvariantCultureIgnoreCase)));

        // The remaining on-premises accounts are mapped to UI accounts for the import picker.
        return importDistributionGroups.ToArray(WebMapper.ToExchangeAccountUi);
    }

    [HttpPost]
    public async Task SetDistributionGroupImport(int orgItemId, ExchangeAccountUi[] accounts)
    {
        // The picked UI accounts are converted back to provider ExchangeAccount objects before the
        // import call.
        var accountsConverted = accounts.ToArray(WebMapper.ToExchangeAccount);

        await Proxies.ExchangeOnline.ImportDistributionGroupsFromExchangeAsync(orgItemId, accountsConverted);
    }
}
