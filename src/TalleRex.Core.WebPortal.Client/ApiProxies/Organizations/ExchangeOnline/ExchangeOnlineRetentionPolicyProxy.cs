/*
 * Client-side proxy implementing the retention policy controller interface. Each method posts to a
 * route built from the fixed prefix and its own name via nameof, awaits the base class Post, and
 * returns the decoded result where the method has one. Reads, creates, updates and deletes all go
 * through Post rather than through other verbs. Each operation has a pair of overloads, and the
 * longer one also passes an optional cancellation token and timeout through unchanged. Calls that
 * carry more than one value bundle them into an anonymous object with properties named after the
 * parameters.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline
{
    public class ExchangeOnlineRetentionPolicyProxy : ProxyBase<IExchangeOnlineRetentionPolicyController>, IExchangeOnlineRetentionPolicyController
    {
        public ExchangeOnlineRetentionPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The filter object is sent as the whole body, and the result is a plain list of policies
        /// rather than a paged wrapper.
        /// </summary>
        public async Task<List<ExchangeOnlineRetentionPolicyUi>> GetExchangeOnlineRetentionPoliciesPaged(RetentionPolicyTablePagedFilter filter)
        {
            return await Post<List<ExchangeOnlineRetentionPolicyUi>>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(GetExchangeOnlineRetentionPoliciesPaged), filter);
        }

        public async Task<List<ExchangeOnlineRetentionPolicyUi>> GetExchangeOnlineRetentionPoliciesPaged(RetentionPolicyTablePagedFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<List<ExchangeOnlineRetentionPolicyUi>>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(GetExchangeOnlineRetentionPoliciesPaged), filter, cancellationToken, timeout);
        }

        /// <summary>
        /// For example, the route here becomes
        /// Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/GetRetentionPolicy. The body
        /// carries itemId beside the policy id, and itemId may be null because it is int?.
        /// </summary>
        public async Task<ExchangeOnlineRetentionPolicyUi> GetRetentionPolicy(int? itemId, string id)
        {
            return await Post<ExchangeOnlineRetentionPolicyUi>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(GetRetentionPolicy), new { itemId = itemId, id = id });
        }

        public async Task<ExchangeOnlineRetentionPolicyUi> GetRetentionPolicy(int? itemId, string id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<ExchangeOnlineRetentionPolicyUi>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(GetRetentionPolicy), new { itemId = itemId, id = id }, cancellationToken, timeout);
        }

        /// <summary>
        /// The whole policy object goes into the body under newRetentionPolicy, and the caller gets
        /// nothing back beyond completion of the awaited Post.
        /// </summary>
        public async Task Create(int? itemId, ExchangeOnlineRetentionPolicyUi newRetentionPolicy)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(Create), new { itemId = itemId, newRetentionPolicy = newRetentionPolicy });
        }

        public async Task Create(int? itemId, ExchangeOnlineRetentionPolicyUi newRetentionPolicy, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(Create), new { itemId = itemId, newRetentionPolicy = newRetentionPolicy }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same shape as Create, but the policy travels under the name updatedRetentionPolicy, so
        /// the two calls differ in both route and body field name.
        /// </summary>
        public async Task Update(int? itemId, ExchangeOnlineRetentionPolicyUi updatedRetentionPolicy)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(Update), new { itemId = itemId, updatedRetentionPolicy = updatedRetentionPolicy });
        }

        public async Task Update(int? itemId, ExchangeOnlineRetentionPolicyUi updatedRetentionPolicy, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(Update), new { itemId = itemId, updatedRetentionPolicy = updatedRetentionPolicy }, cancellationToken, timeout);
        }

        /// <summary>
        /// Deletion is a Post too, and it sends the item id and policy id in the body rather than
        /// in the route path.
        /// </summary>
        public async Task Delete(int? itemId, string id)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(Delete), new { itemId = itemId, id = id });
        }

        public async Task Delete(int? itemId, string id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(Delete), new { itemId = itemId, id = id },cancellationToken, timeout);
        }

        /// <summary>
        /// Although it returns tags, this call posts to the retention policy route, not the tag
        /// proxy's route, and sends the tag filter as the body.
        /// </summary>
        public async Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetRetentionPolicyTags(RetentionPolicyTagFilter filter)
        {
            return await Post<List<ExchangeOnlineRetentionPolicyTagUi>>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(GetRetentionPolicyTags), filter);
        }

        public async Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetRetentionPolicyTags(RetentionPolicyTagFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<List<ExchangeOnlineRetentionPolicyTagUi>>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicy/" + nameof(GetRetentionPolicyTags), filter,cancellationToken, timeout);
        }
    }
}
