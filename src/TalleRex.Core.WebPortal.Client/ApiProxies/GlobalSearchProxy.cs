using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.GlobalSearch;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies
{
    public class GlobalSearchProxy : ProxyBase<IGlobalSearchController>, IGlobalSearchController
    {
        public GlobalSearchProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The search text is the whole request body, not a named property.
        /// </summary>
        public async Task<SearchResultGroup[]> Search(string text)
        => await Post<SearchResultGroup[]>("GlobalSearch/Search", (text));

        public async Task<SearchResultGroup[]> Search(string text, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<SearchResultGroup[]>("GlobalSearch/Search", (text), cancellationToken, timeout);
    }
}
