/*
 * Lets client code list, read, create, update and delete the journaling rules of an organization
 * item by posting to relative routes under
 * Organizations/ExchangeOnline/ExchangeOnlineJournalingRule through the inherited Post. Each
 * operation has a plain overload and one that also forwards an optional cancellation token and
 * timeout. Reads use the generic Post to get a typed result, and writes use the non-generic Post.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline
{
    /// <summary>
    /// Implements the controller interface it also passes to ProxyBase, so callers that hold
    /// IExchangeOnlineJournalingRuleController reach the server through this proxy.
    /// </summary>
    public class ExchangeOnlineJournalingRuleProxy : ProxyBase<IExchangeOnlineJournalingRuleController>, IExchangeOnlineJournalingRuleController
    {
        public ExchangeOnlineJournalingRuleProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Lists rules as ExchangeOnlineJournalingRuleUI, while Get, Create and Update use
        /// ExchangeOnlineJournalingRuleEditUi. The body is the bare itemId.
        /// </summary>
        public async Task<List<ExchangeOnlineJournalingRuleUI>> GetJournalingRules(int itemId) =>
            await Post<List<ExchangeOnlineJournalingRuleUI>>($"Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/GetJournalingRules", itemId);
        
        public async Task<List<ExchangeOnlineJournalingRuleUI>> GetJournalingRules(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<List<ExchangeOnlineJournalingRuleUI>>($"Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/GetJournalingRules", itemId, cancellationToken, timeout);

        /// <summary>
        /// Looks up one rule under the member name identity, whereas Delete names its rule with a
        /// member called id.
        /// </summary>
        public async Task<ExchangeOnlineJournalingRuleEditUi> Get(int itemId, string identity) =>
            await Post<ExchangeOnlineJournalingRuleEditUi>("Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/Get", new { itemId, identity });

        public async Task<ExchangeOnlineJournalingRuleEditUi> Get(int itemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ExchangeOnlineJournalingRuleEditUi>("Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/Get", new { itemId, identity }, cancellationToken, timeout);

        /// <summary>
        /// The body member is named newJournalingRule after the parameter, while Update's is named
        /// updatedJournalingRule. The two calls therefore send differently named members even
        /// though both carry the same DTO type.
        /// </summary>
        public async Task Create(int itemId, ExchangeOnlineJournalingRuleEditUi newJournalingRule) =>
            await Post("Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/Create", new { itemId, newJournalingRule });

        public async Task Create(int itemId, ExchangeOnlineJournalingRuleEditUi newJournalingRule, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/Create", new { itemId, newJournalingRule }, cancellationToken, timeout);

        public async Task Update(int itemId, ExchangeOnlineJournalingRuleEditUi updatedJournalingRule) =>
            await Post("Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/Update", new { itemId, updatedJournalingRule });

        public async Task Update(int itemId, ExchangeOnlineJournalingRuleEditUi updatedJournalingRule, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/Update", new { itemId, updatedJournalingRule }, cancellationToken, timeout);

        /// <summary>
        /// Sends the rule key as id, not identity as Get does, and renaming either parameter
        /// changes the member that Post receives.
        /// </summary>
        public async Task Delete(int itemId, string id) =>
            await Post("Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/Delete", new { itemId, id });

        public async Task Delete(int itemId, string id, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Organizations/ExchangeOnline/ExchangeOnlineJournalingRule/Delete", new { itemId, id }, cancellationToken, timeout);     
    }
}
