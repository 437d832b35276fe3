/*
 * Implements the account controller interface on the client by sending each call through the
 * inherited Post to a fixed route under Organizations/ExchangeOnline/ExchangeOnlineAccount, with
 * the arguments packed into an anonymous object. Each operation has two overloads: one without
 * cancellation or timeout, and one that passes the caller's nullable token and timeout to Post
 * unchanged.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline
{
    /// <summary>
    /// The primary constructor arguments go straight to ProxyBase, and the class has no fields of
    /// its own, so calls do not depend on one another.
    /// </summary>
    public class ExchangeOnlineAccountProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
        ProxyBase<IExchangeOnlineAccountController>(httpClientFactory, navigationManager), IExchangeOnlineAccountController
    {
        public async Task<EOAccount[]> GetAccounts(int orgItemId, EOAccountOptions options)
        {
            // The anonymous object takes its property names from the parameter names, so renaming
            // orgItemId or options renames those properties in the payload.
            return await Post<EOAccount[]>(
                "Organizations/ExchangeOnline/ExchangeOnlineAccount/GetAccounts", new { orgItemId, options });
        }

        public async Task<EOAccount[]> GetAccounts(int orgItemId, EOAccountOptions options,
            CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EOAccount[]>(
                "Organizations/ExchangeOnline/ExchangeOnlineAccount/GetAccounts",
                new { orgItemId, options }, cancellationToken, timeout);
        }

        public async Task<EOAccount> GetAccount(int orgItemId, string identity)
        {
            return await Post<EOAccount>(
                "Organizations/ExchangeOnline/ExchangeOnlineAccount/GetAccount",
                new { orgItemId, identity });
        }

        public async Task<EOAccount> GetAccount(int orgItemId, string identity, CancellationToken? cancellationToken,
            TimeSpan? timeout)
        {
            return await Post<EOAccount>(
                "Organizations/ExchangeOnline/ExchangeOnlineAccount/GetAccount",
                new { orgItemId, identity }, cancellationToken, timeout);
        }
    }
}
