/*
 * Authorized API controller of shared Exchange Online lookups used across the portal's Exchange
 * Online pages. Most actions forward to Proxies.ExchangeOnline and convert results with WebMapper.
 * Account and journaling-rule lookups instead go through Proxies.ExchangeServer, and the
 * journaling quota check reads the cached package context. IsMailboxExists turns selected tenant,
 * authorization and server-error failures into a false result rather than an error.
 */
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
    public partial class ExchangeOnlineSharedController(
        IProxyProvider proxyProvider,
        AuthorizedUserProvider authorizedUser,
        PackageContextService packageContextService)
        : ControllerBaseExt(proxyProvider, authorizedUser), IExchangeOnlineSharedController
    {
        private readonly PackageContextService _packageContextService = packageContextService;

        [HttpPost]
        public async Task<bool> IsExchangeOnlineExists(int packageId)
        {
            var exchangeOnlineEntity = await Proxies.ExchangeOnline.IsExchangeOnlineExistsAsync(packageId);
            return exchangeOnlineEntity;
        }

        [HttpPost]
        public async Task<bool> CheckJournalingQuota(int packageId)
        {
            var cntx = await _packageContextService.GetCachedPackageContext(packageId);
            // The quota is looked up under the key Exchange2013.JournalingRulesUsers in the cached
            // package context, so a context cached before a quota change can give a stale answer.
            return PackageContextHelper.CheckQuota(cntx, "Exchange2013.JournalingRulesUsers");
        }

        [HttpPost]
        public async Task<ExchangeAccountUi[]> GetAccounts(int orgItemId, ExchangeAccountType accountType)
        {
            var accounts = await Proxies.ExchangeServer.GetAccountsAsync(orgItemId, WebMapper.ToExchangeAccountType(accountType));
            // A null account list from the proxy becomes an empty array, so clients never receive
            // null here.
            return accounts != null ? WebMapper.ToArray(accounts, WebMapper.ToExchangeAccountUi) : [];
        }

        [HttpPost]
        public Task<int> GetExchangeAccountJournalingRuleId(int orgItemId, int accountId)
        {
            // The proxy task is returned without awaiting, so its result and any exception pass
            // through unchanged.
            return Proxies.ExchangeServer.GetExchangeAccountJournalingRuleIdAsync(orgItemId, accountId);
        }

        [HttpPost]
        public async Task<JournalingEmailRuleUi?> GetExchangeAccountJournalingRule(int orgItemId, int accountId)
        {
            var exchangeOnlineJournalingRule = await Proxies.ExchangeServer.GetExchangeAccountJournalingRuleAsync(orgItemId, accountId);
            // A missing rule is returned as null rather than as an empty UI object.
            return exchangeOnlineJournalingRule == null ? null : WebMapper.ToJournalingEmailRuleUi(exchangeOnlineJournalingRule);
        }

        [HttpPost]
        public async Task<bool> IsMailboxExists(int orgItemId, string identity)
        {
            try
            {
                var exchangeOnlineEntity = await Proxies.ExchangeOnline.GetMailboxTypeIfExistsAsync(orgItemId, identity);
                // A mailbox counts as existing when the proxy returns a non-empty mailbox type;
                // null and empty string both mean false.
                return !string.IsNullOrEmpty(exchangeOnlineEntity);
            }
            catch (BusinessErrorException e) when
                (TenantNotExistsRegex().IsMatch(e.Message) ||
                 e.Message.Contains("Unauthorized", StringComparison.OrdinalIgnoreCase) ||
                 CheckErrorMessageForMailboxExists(e))
            {
                // The exception filter runs before the stack unwinds, so BusinessErrorExceptions
                // that match none of the three tests, and every other exception type, propagate to
                // the caller uncaught.
                return false;
            }
        }

        /// <summary>
        /// Inspects each entry of e.Errors, not the top-level message, and returns true as soon as
        /// any entry looks like a missing tenant, an authorization failure or a 500 error.
        /// </summary>
        public static bool CheckErrorMessageForMailboxExists(BusinessErrorException e)
        {
            // The inline pattern ignores case and accepts any text after "tenant guid", so it
            // matches wider than the generated TenantNotExistsRegex. For example, an entry reading
            // "the tenant for tenant guid abc does not exist" matches here but fails the generated
            // regex.
            return Array.Exists(e.Errors, error =>
                error.Message.Contains("OrganizationFromTenantGuidNotFound", StringComparison.InvariantCultureIgnoreCase) ||
                error.Message.Contains("Unauthorized", StringComparison.InvariantCultureIgnoreCase) ||
                error.Message.Contains("InternalServerError(500)", StringComparison.InvariantCultureIgnoreCase) || Regex.IsMatch(error.Message, "The tenant for tenant guid .+ does not exist",
                    RegexOptions.IgnoreCase));
        }

        [HttpPost]
        public async Task ClearExpiredItemsOfCache()
        {
            // Takes no organization or package argument, so the cleanup applies to the proxy's
            // whole cache.
            await Proxies.ExchangeOnline.ClearExpiredItemsOfCacheAsync();
        }

        [HttpPost]
        public async Task<int> CountOfCachedRunspaceItems()
        {
            var count = await Proxies.ExchangeOnline.CountOfCachedRunspaceItemsAsync();
            return count;
        }

        [HttpPost]
        public async Task<ExchangeOnlineOmeConfigurationUi[]?> GetExchangeOnlineOmeConfiguration(int orgItemId)
        {
            var omeConfiguration = await Proxies.ExchangeOnline.GetOMEConfigurationAsync(orgItemId);
            // Unlike GetAccounts, there is no null check here; the proxy result goes straight to
            // WebMapper.ToArray, as in the three lookups below.
            return WebMapper.ToArray(omeConfiguration, WebMapper.ToExchangeOnlineOmeConfigurationUi);
        }

        [HttpPost]
        public async Task<ExchangeOnlineRmsTemplateUi[]?> GetExchangeOnlineRmsTemplate(int orgItemId)
        {
            var rmsTemplates = await Proxies.ExchangeOnline.GetRMSTemplateAsync(orgItemId);
            return WebMapper.ToArray(rmsTemplates, WebMapper.ToExchangeOnlineRmsTemplateUi);
        }

        [HttpPost]
        public async Task<ExchangeOnlineOutboundConnectorUi[]?> GetExchangeOnlineOutboundConnectors(int orgItemId)
        {
            var outboundConnectors = await Proxies.ExchangeOnline.GetOutboundConnectorListAsync(orgItemId);
            return WebMapper.ToArray(outboundConnectors, WebMapper.ToExchangeOnlineOutboundConnectorUi);
        }

        [HttpPost]
        public async Task<ExchangeOnlineDataClassificationUi[]?> GetDataClassification(int orgItemId)
        {
            var dataClassifications = await Proxies.ExchangeOnline.GetDataClassificationAsync(orgItemId);
            return WebMapper.ToArray(dataClassifications, WebMapper.ToExchangeOnlineDataClassificationUi);
        }
    }
}
