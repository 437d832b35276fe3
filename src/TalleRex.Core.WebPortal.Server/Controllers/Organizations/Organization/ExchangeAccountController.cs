/*
 * Serves authenticated POST endpoints for an organization's Exchange accounts. Membership and
 * account lists go through AccountsService and are mapped between the provider ExchangeAccount
 * type and the UI ExchangeAccountUi type with WebMapper. Counts call the ExchangeServer and
 * Organizations proxies directly. GetOrganizationUserMemberOf returns the package's account
 * options with the memberships so that a client can post them back unchanged to
 * SaveOrganizationUserMemberOf.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;
using HostedExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class ExchangeAccountController : ControllerBaseExt, IExchangeAccountController
    {
        private readonly AccountsService _accountsService;
        public ExchangeAccountController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, AccountsService accountsService)
            : base(proxies, authorizedUser)
        {
            _accountsService = accountsService;
        }

        [HttpPost]
        public async Task<OrganizationUserMemberOfResponse> GetOrganizationUserMemberOf(int orgItemId, int accountId, int packageId)
        {
            // The options are loaded first because the membership lookup takes them as input. They
            // are also returned so the later save call can reuse them.
            var ExchangeAccountOptions = await _accountsService.GetAccountOptions(packageId);
            var memberOf = await _accountsService.GetUserMemberOf(orgItemId, accountId, ExchangeAccountOptions);
            // A null membership result becomes an empty array, so the response's Accounts is never
            // null.
            var accounts = memberOf != null
                ? WebMapper.ToArray<ExchangeAccount, ExchangeAccountUi>(memberOf, WebMapper.ToExchangeAccountUi)
                : Array.Empty<ExchangeAccountUi>();
            return new OrganizationUserMemberOfResponse
            {
                Options = ExchangeAccountOptions,
                Accounts = accounts
            };
        }

        [HttpPost]
        public async Task SaveOrganizationUserMemberOf(SaveOrganizationUserMemberOfRequest request)
        {
            // The UI accounts are mapped back to the provider type before saving, in the reverse
            // direction of GetOrganizationUserMemberOf.
            var accounts = WebMapper.ToArray<ExchangeAccountUi, ExchangeAccount>(request.Accounts, WebMapper.ToExchangeAccount);
            await _accountsService.SaveUserMemberOf(request.OrgItemId, request.AccountId, request.Options, accounts);
        }

        [HttpPost]
        public async Task<ExchangeAccountUi[]> GetAccounts(int orgItemId, ExchangeAccountOptions options)
        {
            ExchangeAccount[] exchangeAccounts = await _accountsService.GetAccounts(orgItemId, options);

            return WebMapper.ToArray<ExchangeAccount, ExchangeAccountUi>(exchangeAccounts, WebMapper.ToExchangeAccountUi);
        }

        [HttpPost]
        public async Task<int> GetAccountsCount(
            int itemId,
            ExchangeAccountType? accountType = null)
        {
            // An equipment-mailbox request is answered with the sum of two provider counts,
            // EquipmentMailbox plus SharedMailboxWithItemLevelPermission. For example, 3 equipment
            // mailboxes and 2 item-level shared mailboxes return 5.
            if (accountType == ExchangeAccountType.EquipmentMailbox)
            {
                var result = await Proxies.ExchangeServer.GetAccountsCountAsync(itemId, HostedExchangeAccountType.EquipmentMailbox);
                result += await Proxies.ExchangeServer.GetAccountsCountAsync(itemId, HostedExchangeAccountType.SharedMailboxWithItemLevelPermission);
                return result;
            }
            // Only the two shared-mailbox values map to a provider type. Any other value,
            // including a null accountType, passes a null type to the count call.
            var type = accountType switch
            {
                ExchangeAccountType.SharedMailbox => HostedExchangeAccountType.SharedMailbox,
                ExchangeAccountType.SharedMailboxWithItemLevelPermission => HostedExchangeAccountType.SharedMailboxWithItemLevelPermission,
                _ => (HostedExchangeAccountType?)null
            };
            var exchangeAccount = await Proxies.ExchangeServer.GetAccountsCountAsync(itemId, type);
            return exchangeAccount;
        }

        [HttpPost]
        public async Task<int> GetOrganizationUsersCount(int itemId)
        {
            return await Proxies.Organizations.GetOrganizationUsersCountAsync(itemId);
        }

        [HttpPost]
        public async Task<int> GetOrganizationActiveUsersCount(int itemId)
        {
            return await Proxies.Organizations.GetOrganizationActiveUsersCountAsync(itemId);
        }
    }
}
