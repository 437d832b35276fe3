/*
 * Serves two authorized POST endpoints that return account DTOs for an orgItemId. The list comes
 * through EOAccountsService and is mapped with WebMapper.ToEOAccount, while the single lookup
 * calls the ExchangeOnline proxy inherited from ControllerBaseExt directly.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    [Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class ExchangeOnlineAccountController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, EOAccountsService eoAccountsService)
        : ControllerBaseExt(proxies, authorizedUser), IExchangeOnlineAccountController
    {
        private readonly EOAccountsService _eoAccountsService = eoAccountsService;

        [HttpPost]
        public async Task<EOAccount[]> GetAccounts(int orgItemId, EOAccountOptions options)
        {
            // Under [ApiController], options binds from the request body and orgItemId from the
            // query string, because the route template has no placeholders.
            var accounts = await _eoAccountsService.GetAccounts(orgItemId, options);
            EOAccount[] result = accounts.ToArray(WebMapper.ToEOAccount);
            // Stamps every mapped account with the requested orgItemId, overwriting whatever the
            // mapping produced, so each returned row carries the id it was fetched for.
            foreach (var account in result)
            {
                account.OrgItemId = orgItemId;
            }

            return result;
        }

        [HttpPost]
        public async Task<EOAccount> GetAccount(int orgItemId, string identity)
        {
            // Skips EOAccountsService and maps the proxy result with the ToEOAccount extension.
            // OrgItemId is left as that mapping sets it.
            var account = await Proxies.ExchangeOnline.GetAccountAsync(orgItemId, identity);
            return account.ToEOAccount();
        }
    }
}
