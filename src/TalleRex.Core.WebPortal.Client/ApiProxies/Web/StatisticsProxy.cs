/*
 * Client-side proxy for statistics site operations that posts each call to a route under
 * Web/Statistics, with the site id or a StatsSiteUi object as the body. Each operation has a
 * second overload that forwards a cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Web
{
    public class StatisticsProxy : ProxyBase<IStatisticsController>, IStatisticsController
    {
        public StatisticsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        { }

        /// <summary>
        /// Unlike the single-item getters in the other proxies here, this uses
        /// Post&lt;StatsSiteUi&gt; rather than PostNullable. Changing the helper in one overload
        /// without the other would make the pair return differently.
        /// </summary>
        public async Task<StatsSiteUi> GetSite(int siteId)
            => await Post<StatsSiteUi>("Web/Statistics/GetSite", siteId);


        public async Task<StatsSiteUi> GetSite(int siteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<StatsSiteUi>("Web/Statistics/GetSite", siteId, cancellationToken, timeout);


        /// <summary>
        /// AddSite and UpdateSite post the same StatsSiteUi type, so one object can be sent to
        /// either route.
        /// </summary>
        public async Task AddSite(StatsSiteUi statsSiteUi)
            => await Post("Web/Statistics/AddSite", statsSiteUi);

        public async Task AddSite(StatsSiteUi statsSiteUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Statistics/AddSite", statsSiteUi, cancellationToken, timeout);


        public async Task UpdateSite(StatsSiteUi statsSiteUi)
            => await Post("Web/Statistics/UpdateSite", statsSiteUi);

        public async Task UpdateSite(StatsSiteUi statsSiteUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Statistics/UpdateSite", statsSiteUi, cancellationToken, timeout);


        public async Task DeleteSite(int siteId)
            => await Post("Web/Statistics/DeleteSite", siteId);

        public async Task DeleteSite(int siteId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/Statistics/DeleteSite", siteId, cancellationToken, timeout);
    }
}
