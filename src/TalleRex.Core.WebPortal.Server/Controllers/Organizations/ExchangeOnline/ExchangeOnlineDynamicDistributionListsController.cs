/*
 * Exposes authorized HTTP endpoints for managing dynamic distribution groups of an organization
 * item in Exchange Online, each a thin pass-through to the ExchangeOnline proxy held by the
 * injected IProxyProvider. Incoming UI models are turned into proxy types with WebMapper before
 * the call, and proxy results are mapped back to UI types before they are returned. Each settings
 * area (delivery management, message approval, email options, mail tips, delegation) has a
 * matching Get and Update pair keyed by the organization item id and the group identity. The
 * controller keeps no state of its own beyond the proxy provider reference.
 */
namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
    using TalleRex.Core.WebPortal.Server.Mapper;
    using TalleRex.Core.WebPortal.Server.Common;
    using TalleRex.Core.WebPortal.Server.Services;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Authorization;

    /// <summary>
    /// Every action requires an authenticated user, and the route takes the controller name without
    /// its "Controller" suffix plus the method name, e.g.
    /// api/Organizations/ExchangeOnline/ExchangeOnlineDynamicDistributionLists/GetMailTip.
    /// </summary>
    [Authorize]
    [Route($"api/Organizations/ExchangeOnline/[controller]/[action]")]
    [ApiController]
    public class ExchangeOnlineDynamicDistributionListsController : ControllerBaseExt, IExchangeOnlineDynamicDistributionListsController
    {
        /// <summary>
        /// Kept alongside the base class so actions can reach the ExchangeOnline proxy directly;
        /// the same provider is also passed to the base constructor.
        /// </summary>
        readonly private IProxyProvider _proxyProvider;


        public ExchangeOnlineDynamicDistributionListsController(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser) : base(proxyProvider, authorizedUser)
        {
            _proxyProvider = proxyProvider;
        }

        /// <summary>
        /// Has no HTTP verb attribute, so with attribute routing it answers any verb; under
        /// ApiController binding the model comes from the body and itemId from the query.
        /// </summary>
        public async Task Create(int itemId, ExchangeOnlineDynamicDistributionGroupUi model)
        {
            var data = WebMapper.ToExchangeOnlineDynamicDistributionGroup(model);
            await _proxyProvider.ExchangeOnline.CreateExchangeOnlineDynamicDistributionGroupAsync(itemId, data);
        }

        /// <summary>
        /// Maps every proxy group through WebMapper.ToList with the single-item mapper, so the
        /// order and count of the returned list follow the proxy result.
        /// </summary>
        public async Task<List<ExchangeOnlineDynamicDistributionGroupUi>> GetDynamicDistributionList(int itemId)
        {
            var result = await _proxyProvider.ExchangeOnline.GetExchangeOnlineDynamicDistributionGroupsAsync(itemId);
            var result1 = WebMapper.ToList(result, WebMapper.ToExchangeOnlineDynamicDistributionGroupUi);

            return result1;
        }

        /// <summary>
        /// The group is addressed by its identity string, not by a UI model; like Create, it
        /// accepts any HTTP verb.
        /// </summary>
        public async Task Remove(int itemId, string identity)
        {
            await _proxyProvider.ExchangeOnline.RemoveExchangeOnlineDynamicDistributionGroupAsync(itemId, identity);
        }

        /// <summary>
        /// From here on the organization item is bound as orgItemId, so callers must use that key
        /// rather than itemId.
        /// </summary>
        [HttpPost]
        public async Task<ExchangeOnlineDynamicDistributionGroupUi> GetExchangeOnlineDynamicDistributionListByIdentity(int orgItemId, string identity)
        {
            var result = await _proxyProvider.ExchangeOnline.GetExchangeOnlineDynamicDistributionGroupAsync(orgItemId, identity);
            var result1 = WebMapper.ToExchangeOnlineDynamicDistributionGroupUi(result);
            return result1;
        }

        [HttpPost]
        public async Task UpdateDynamicDistributionGroup(int orgItemId, ExchangeOnlineDynamicDistributionGroupUi model)
        {
            // The UI model is mapped back to the proxy type inline and the proxy call's completion
            // is the only result returned to the caller.
            await _proxyProvider.ExchangeOnline.UpdateExchangeOnlineDynamicDistributionGroupAsync(orgItemId, WebMapper.ToExchangeOnlineDynamicDistributionGroup(model));

        }

        /// <summary>
        /// The settings endpoints share one shape: Get fetches one area for a group by identity and
        /// maps it to its UI type, and Update maps the posted UI model back and sends it to the
        /// matching proxy update.
        /// </summary>
        [HttpPost]
        public async Task<ExchangeOnlineDeliveryManagementUi> GetDeliveryManagement(int orgItemId, string identity)
        {
            var result = await _proxyProvider.ExchangeOnline.GetDynamicDistributionGroupDeliveryManagementAsync(orgItemId, identity);
            var result1 = WebMapper.ToExchangeOnlineDeliveryManagementUi(result);
            return result1;
        }

        [HttpPost]
        public async Task UpdateDeliveryManagement(int orgItemId, ExchangeOnlineDeliveryManagementUi model)
        {
            await _proxyProvider.ExchangeOnline.UpdateDynamicDistributionGroupDeliveryManagementAsync(orgItemId, WebMapper.ToExchangeOnlineDynamicDistributionGroupDeliveryManagement(model));

        }

        [HttpPost]
        public async Task<ExchangeOnlineMessageApprovalUi> GetMessageApproval(int orgItemId, string identity)
        {
            var result = await _proxyProvider.ExchangeOnline.GetDynamicDistributionGroupMessageApprovalAsync(orgItemId, identity);
            var result1 = WebMapper.ToExchangeOnlineMessageApprovalUi(result);
            return result1;
        }

        [HttpPost]
        public async Task UpdateMessageApproval(int orgItemId, ExchangeOnlineMessageApprovalUi model)
        {
            await _proxyProvider.ExchangeOnline.UpdateDynamicDistributionGroupMessageApprovalAsync(orgItemId, WebMapper.ToExchangeOnlineDynamicDistributionGroupMessageApproval(model));

        }

        [HttpPost]
        public async Task<ExchangeOnlineEmailOptionsUi> GetEmailOptions(int orgItemId, string identity)
        {
            var result = await _proxyProvider.ExchangeOnline.GetDynamicDistributionGroupEmailOptionsAsync(orgItemId, identity);
            var result1 = WebMapper.ToExchangeOnlineEmailOptionsUi(result);
            return result1;
        }

        [HttpPost]
        public async Task UpdateEmailOptions(int orgItemId, ExchangeOnlineEmailOptionsUi model)
        {
            await _proxyProvider.ExchangeOnline.UpdateDynamicDistributionGroupEmailOptionsAsync(orgItemId, WebMapper.ToExchangeOnlineDynamicDistributionGroupEmailOptions(model));

        }

        /// <summary>
        /// Mail tips reuse the mailbox mail-tips UI type, so the same client model serves mailboxes
        /// and dynamic groups.
        /// </summary>
        [HttpPost]
        public async Task<ExchangeOnlineMailboxMailTipsUi> GetMailTip(int orgItemId, string identity)
        {
            var result = await _proxyProvider.ExchangeOnline.GetDynamicDistributionGroupMailTipAsync(orgItemId, identity);
            var result1 = WebMapper.ToExchangeOnlineMailboxMailTipsUi(result);
            return result1;
        }

        [HttpPost]
        public async Task UpdateMailTip(int orgItemId, ExchangeOnlineMailboxMailTipsUi model)
        {
            await _proxyProvider.ExchangeOnline.UpdateDynamicDistributionGroupMailTipAsync(orgItemId, WebMapper.ToExchangeOnlineDynamicDistributionGroupMailTip(model));

        }

        [HttpPost]
        public async Task<ExchangeOnlineGroupDelegationUi> GetGroupDelegation(int orgItemId, string identity)
        {
            var result = await _proxyProvider.ExchangeOnline.GetDynamicDistributionGroupDelegationAsync(orgItemId, identity);
            var result1 = WebMapper.ToExchangeOnlineGroupDelegationUi(result);
            return result1;
        }

        [HttpPost]
        public async Task UpdateGroupDelegation(int orgItemId, ExchangeOnlineGroupDelegationUi model)
        {
            await _proxyProvider.ExchangeOnline.UpdateDynamicDistributionGroupDelegationAsync(orgItemId, WebMapper.ToExchangeOnlineDynamicDistributionGroupDelegation(model));

        }

        [HttpPost]
        public async Task<EOAccount[]> GetDynamicDistributionGroupRecipients(int orgItemId, string identity)
        {
            // Reads the proxy through the inherited Proxies member instead of the _proxyProvider
            // field.
            var members = await Proxies.ExchangeOnline.GetDynamicDistributionGroupRecipientsAsync(orgItemId, identity);
            // Explicitly casts each returned member to the provider-level ExchangeOnlineAccount
            // type, which is the input type WebMapper.ToEOAccount maps from.
            var memberAccounts = members.Select(r => (TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount)r).ToArray();
            var result = WebMapper.ToArray(memberAccounts, WebMapper.ToEOAccount);

            // Writes orgItemId onto every mapped account in place, so each returned entry carries
            // the organization item it was fetched under.
            foreach (var r in result)
                r.OrgItemId = orgItemId;

            return result;
        }
    }
}
