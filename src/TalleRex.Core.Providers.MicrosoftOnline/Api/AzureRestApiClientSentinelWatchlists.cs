/*
 * Manages Microsoft Sentinel watchlists inside one Log Analytics workspace: listing watchlists,
 * creating or replacing one, deleting one, and listing or deleting its items. Every method builds
 * its path from the subscription, resource group and workspace names, then blocks on an
 * asynchronous RequestManager call with headers from GetRequiredHeaders. The WatchlistName used in
 * the create path occupies the same path segment that the other calls take as watchlistAlias.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientSentinelWatchlists : AzureRestApiClientBase
    {
        /// <summary>
        /// All five watchlist requests send this api-version.
        /// </summary>
        private const string ApiVersionSentinelWatchlists = "2021-10-01";

        public AzureRestApiClientSentinelWatchlists(
            string tenantId,
            string subscriptionId,
            string tenantApplicationId,
            string tenantApplicationSecret,
            System.Net.Http.IHttpClientFactory httpClientFactory
        ) : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        { }

        /// <summary>
        /// Returns the whole wrapper from one response, with no unwrapping or paging.
        /// </summary>
        public AzureSentinelWatchlists? GetWatchLists(string resourceGroupName, string workspaceName)
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureSentinelWatchlists? watchLists = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureSentinelWatchlists>(
                            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.OperationalInsights/workspaces/{workspaceName}/providers/Microsoft.SecurityInsights/watchlists?api-version={ApiVersionSentinelWatchlists}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return watchLists;
        }

        /// <summary>
        /// PUTs to the watchlist's own path, so repeating the call with the same WatchlistName
        /// targets the same resource. The path parts come from the request, and only request.Body
        /// is sent as content.
        /// </summary>
        public AzureSentinelWatchlist CreateOrUpdateWatchList(AzureSentinelWatchlistCreateRequest request)
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureSentinelWatchlist? watchList = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Put<AzureSentinelWatchlist>(
                            $"/subscriptions/{SubscriptionId}/resourceGroups/{request.ResourceGroupName}/providers/Microsoft.OperationalInsights/workspaces/{request.WorkspaceName}/providers/Microsoft.SecurityInsights/watchlists/{request.WatchlistName}?api-version={ApiVersionSentinelWatchlists}",
                            "application/json",
                            requiredHeaders,
                            request.Body
                        )
                )
                .Result;

            return watchList;
        }

        public void DeleteWatchList(string resourceGroupName, string workspaceName, string watchlistAlias)
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();
            // The result is discarded, but .Result still blocks until the DELETE completes and
            // rethrows any failure. The method therefore returns only after the request has
            // finished.
            _ = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Delete(
                            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.OperationalInsights/workspaces/{workspaceName}/providers/Microsoft.SecurityInsights/watchlists/{watchlistAlias}?api-version={ApiVersionSentinelWatchlists}",
                            requiredHeaders
                        )
                )
                .Result;
        }

        /// <summary>
        /// Returns the items of one watchlist from a single response; no paging is done.
        /// </summary>
        public AzureSentinelWatchlistItems? GetWatchListItems(
            string resourceGroupName,
            string workspaceName,
            string watchlistAlias
        )
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureSentinelWatchlistItems? watchListItems = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureSentinelWatchlistItems>(
                            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.OperationalInsights/workspaces/{workspaceName}/providers/Microsoft.SecurityInsights/watchlists/{watchlistAlias}/watchlistItems?api-version={ApiVersionSentinelWatchlists}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return watchListItems;
        }

        public void DeleteWatchListItem(
            string resourceGroupName,
            string workspaceName,
            string watchlistAlias,
            string watchlistItemId
        )
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();
            // Removes one item by its id, with the same blocking and discarded result as
            // DeleteWatchList.
            _ = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Delete(
                            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.OperationalInsights/workspaces/{workspaceName}/providers/Microsoft.SecurityInsights/watchlists/{watchlistAlias}/watchlistItems/{watchlistItemId}?api-version={ApiVersionSentinelWatchlists}",
                            requiredHeaders
                        )
                )
                .Result;
        }
    }
}
