/*
 * Client-side proxy implementing the retention policy tag controller interface with the same
 * pattern as the retention policy proxy. Each method awaits the base class Post on the route
 * prefix plus its own name from nameof. Lists come back as ExchangeOnlineRetentionPolicyTagUi,
 * while single reads and the create and update bodies use ExchangeOnlineRetentionPolicyTagEdit.
 * Every operation has a short overload and one that forwards an optional cancellation token and
 * timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline
{
    public class ExchangeOnlineRetentionPolicyTagProxy : ProxyBase<IExchangeOnlineRetentionPolicyTagController>, IExchangeOnlineRetentionPolicyTagController
    {
        public ExchangeOnlineRetentionPolicyTagProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// With only a filter argument, C# binds here rather than to the overload with optional
        /// parameters. The filter becomes the body, and the reply is read as a list of tags.
        /// </summary>
        public async Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetExchangeOnlineRetentionPolicyTagsPaged( RetentionPolicyTagFilter filter)
        {
            return await Post<List<ExchangeOnlineRetentionPolicyTagUi>>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(GetExchangeOnlineRetentionPolicyTagsPaged), filter);
        }

        public async Task<List<ExchangeOnlineRetentionPolicyTagUi>> GetExchangeOnlineRetentionPolicyTagsPaged(
            RetentionPolicyTagFilter filter, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
           return await Post<List<ExchangeOnlineRetentionPolicyTagUi>>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(GetExchangeOnlineRetentionPolicyTagsPaged), filter, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns the edit form of one tag, looked up by the nullable itemId plus the tag's string
        /// id, with both sent in one anonymous body.
        /// </summary>
        public async Task<ExchangeOnlineRetentionPolicyTagEdit> GetRetentionPolicyTag( int? itemId, string id)
        {
           return await Post<ExchangeOnlineRetentionPolicyTagEdit>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(GetRetentionPolicyTag), new {itemId = itemId, id = id});
        }

        public async Task<ExchangeOnlineRetentionPolicyTagEdit> GetRetentionPolicyTag(int? itemId, 
            string id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<ExchangeOnlineRetentionPolicyTagEdit>("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(GetRetentionPolicyTag),new { itemId = itemId, id = id},cancellationToken, timeout);
        }

        /// <summary>
        /// The body property name is written out explicitly, so renaming the parameter alone leaves
        /// the sent name as newTag.
        /// </summary>
        public async Task Create( int? itemId, ExchangeOnlineRetentionPolicyTagEdit newTag)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(Create), new { itemId = itemId, newTag = newTag });
        }

        public async Task Create(int? itemId, ExchangeOnlineRetentionPolicyTagEdit newTag, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(Create), new { itemId = itemId, newTag = newTag }, cancellationToken, timeout);
        }

        /// <summary>
        /// Mirrors Create, with the route ending in Update and the tag sent under updatedTag.
        /// </summary>
        public async Task Update( int? itemId, ExchangeOnlineRetentionPolicyTagEdit updatedTag)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(Update), new { itemId = itemId, updatedTag = updatedTag });
        }

        public async Task Update(int? itemId, ExchangeOnlineRetentionPolicyTagEdit updatedTag, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(Update), new { itemId = itemId, updatedTag = updatedTag }, cancellationToken, timeout);
        }

        /// <summary>
        /// Removal goes through Post with itemId and id in the body, like the single read above, so
        /// those two calls differ only in route and result.
        /// </summary>
        public async Task Delete( int? itemId, string id)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(Delete), new { itemId = itemId, id = id });
        }

        public async Task Delete(int? itemId, string id, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/ExchangeOnline/ExchangeOnlineRetentionPolicyTag/" + nameof(Delete), new { itemId = itemId, id = id }, cancellationToken, timeout);
        }
    }
}
