/*
 * Manages the dynamic distribution groups of an organization by converting UI models to Exchange
 * proxy types through the Mapper extension methods, calling the matching ExchangeServer proxy
 * operation, and mapping results back through WebMapper. Reads find a group by organization item
 * id plus a string identity, while updates pass only the organization id and the converted model,
 * so the target group must be carried inside the model. Settings are split into paired get and
 * update calls for delivery management, message approval, email options, mail tip and delegation.
 * No state is kept apart from the proxy provider.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer;

/// <summary>
/// URLs resolve to api/Organizations/ExchangeServer/ExchangeServerDynamicDistributionLists/{method
/// name}; [Authorize] applies to every action, including those without an HTTP method attribute.
/// </summary>
[Route("api/Organizations/ExchangeServer/[controller]/[action]")]
[ApiController]
[Authorize]
public class ExchangeServerDynamicDistributionListsController(
    IProxyProvider proxyProvider,
    AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxyProvider, authorizedUser), IExchangeServerDynamicDistributionListsController
{
    /// <summary>
    /// Copying the parameter into a readonly field means actions use a field that cannot be
    /// reassigned, whereas a captured primary-constructor parameter stays mutable.
    /// </summary>
    private readonly IProxyProvider _proxyProvider = proxyProvider;

    /// <summary>
    /// With no HTTP method attribute, this attribute-routed action matches any verb on its route;
    /// the model is converted before the proxy call, and nothing is returned, not even the new
    /// group's identity.
    /// </summary>
    public async Task Create(int itemId, DynamicDistributionGroupUi model)
    {
        var groupModel = model.ToExchangeDynamicDistributionGroup();
        await _proxyProvider.ExchangeServer.CreateDynamicDistributionGroupAsync(itemId, groupModel);
    }
    public async Task<List<DynamicDistributionGroupUi>> GetDynamicDistributionList(int itemId)
    {
        var resultProvider = await _proxyProvider.ExchangeServer.GetDynamicDistributionGroupsAsync(itemId);
        // Each proxy group is mapped one by one through WebMapper.ToDynamicDistributionGroupUi
        // into a new list; like Create, this action is not restricted to a verb.
        var result = resultProvider.ToList(WebMapper.ToDynamicDistributionGroupUi);

        return result;
    }

    /// <summary>
    /// Removal is keyed only by the identity string within the organization item, and this action
    /// also accepts any verb.
    /// </summary>
    public async Task Remove(int itemId, string identity)
    {
        await _proxyProvider.ExchangeServer.RemoveDynamicDistributionGroupAsync(itemId, identity);
    }

    public async Task<OrganizationStatisticsUi> GetOrganizationStatisticsByOrganization(int itemId)
    {
        // Returns organization-wide statistics rather than data for a single group, mapped through
        // WebMapper.ToOrganizationStatisticsUi.
        var resultProvider = await _proxyProvider.ExchangeServer.GetOrganizationStatisticsByOrganizationAsync(itemId);
        var result = WebMapper.ToOrganizationStatisticsUi(resultProvider);

        return result;
    }

    [HttpPost]
    public async Task<DynamicDistributionGroupUi> GetDynamicDistributionListByIdentity(int orgItemId, string identity)
    {
        // The identity here is the same string key used by Remove and by each settings getter
        // below.
        var groupProvider = await _proxyProvider.ExchangeServer.GetDynamicDistributionGroupAsync(orgItemId, identity);
        var result = WebMapper.ToDynamicDistributionGroupUi(groupProvider);

        return result;
    }

    [HttpPost]
    public async Task UpdateDynamicDistributionGroup(int orgItemId, DynamicDistributionGroupUi model)
    {
        // No identity is passed, so whichever group the proxy updates is determined by fields in
        // the converted model.
        var group = model.ToExchangeDynamicDistributionGroup();
        await _proxyProvider.ExchangeServer.UpdateDynamicDistributionGroupAsync(orgItemId, group);
    }

    [HttpPost]
    public async Task<DeliveryManagementUi> GetDeliveryManagement(int orgItemId, string identity)
    {
        // Each getter below follows one pattern: fetch the proxy object by organization id and
        // identity, then map it with the matching WebMapper method.
        var dmProvider = await _proxyProvider.ExchangeServer.GetDynamicDistributionGroupDeliveryManagementAsync(orgItemId, identity);
        var result = WebMapper.ToDeliveryManagementUi(dmProvider);

        return result;
    }

    [HttpPost]
    public async Task UpdateDeliveryManagement(int orgItemId, DeliveryManagementUi model)
    {
        // Each update below converts its UI model with the matching Mapper extension and sends
        // only the organization id with it, so the model must carry the group it targets.
        var delivery = model.ToExchangeDynamicDistributionGroupDeliveryManagement();
        await _proxyProvider.ExchangeServer.UpdateDynamicDistributionGroupDeliveryManagementAsync(orgItemId, delivery);
    }

    [HttpPost]
    public async Task<MessageApprovalUi> GetMessageApproval(int orgItemId, string identity)
    {
        var maProvider = await _proxyProvider.ExchangeServer.GetDynamicDistributionGroupMessageApprovalAsync(orgItemId, identity);
        var result = WebMapper.ToMessageApprovalUi(maProvider);

        return result;
    }

    [HttpPost]
    public async Task UpdateMessageApproval(int orgItemId, MessageApprovalUi model)
    {
        var message = model.ToExchangeDynamicDistributionGroupMessageApproval();
        // Message approval is read and written as its own object, separate from delivery
        // management and email options.
        await _proxyProvider.ExchangeServer.UpdateDynamicDistributionGroupMessageApprovalAsync(orgItemId, message);
    }

    [HttpPost]
    public async Task<EmailOptionsUi> GetEmailOptions(int orgItemId, string identity)
    {
        var eoProvider = await _proxyProvider.ExchangeServer.GetDynamicDistributionGroupEmailOptionsAsync(orgItemId, identity);
        var result = WebMapper.ToEmailOptionsUi(eoProvider);

        return result;
    }

    [HttpPost]
    public async Task UpdateEmailOptions(int orgItemId, EmailOptionsUi model)
    {
        var options = model.ToExchangeDynamicDistributionGroupEmailOptions();
        await _proxyProvider.ExchangeServer.UpdateDynamicDistributionGroupEmailOptionsAsync(orgItemId, options);
    }

    [HttpPost]
    public async Task<MailTipUi> GetMailTip(int orgItemId, string identity)
    {
        var mtProvider = await _proxyProvider.ExchangeServer.GetDynamicDistributionGroupMailTipAsync(orgItemId, identity);
        // The mail tip is read by identity, while the update receives only the converted
        // MailTipUi.
        var result = WebMapper.ToMailTipUi(mtProvider);

        return result;
    }

    [HttpPost]
    public async Task UpdateMailTip(int orgItemId, MailTipUi model)
    {
        var mailTip = model.ToExchangeDynamicDistributionGroupMailTip();
        await _proxyProvider.ExchangeServer.UpdateDynamicDistributionGroupMailTipAsync(orgItemId, mailTip);
    }

    [HttpPost]
    public async Task<GroupDelegationUi> GetGroupDelegation(int orgItemId, string identity)
    {
        var gdProvider = await _proxyProvider.ExchangeServer.GetDynamicDistributionGroupDelegationAsync(orgItemId, identity);
        var result = WebMapper.ToGroupDelegationUi(gdProvider);

        return result;
    }

    [HttpPost]
    public async Task UpdateGroupDelegation(int orgItemId, GroupDelegationUi model)
    {
        var group = model.ToExchangeDynamicDistributionGroupDelegation();
        // Delegation changes go through their own proxy call,
        // UpdateDynamicDistributionGroupDelegationAsync, separate from
        // UpdateDynamicDistributionGroup.
        await _proxyProvider.ExchangeServer.UpdateDynamicDistributionGroupDelegationAsync(orgItemId, group);
    }
}
