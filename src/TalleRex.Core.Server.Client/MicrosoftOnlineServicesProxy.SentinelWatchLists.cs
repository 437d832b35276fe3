/*
 * Forwards each Microsoft Online Services operation (PST archive content and SAS links, Sentinel
 * watchlists and their items, Azure subscriptions and workspaces, MDM applications, secure scores
 * and Windows Defender recommendations) to a server endpoint as a POST request. Each operation
 * comes as a blocking method and an awaitable method that build the same body and post to the same
 * route under "MicrosoftOnlineServices/". The blocking variant wraps the request in
 * AsyncHelpers.RunSync. Both variants check IsSuccess on the response, rethrow the exception
 * GetException supplies on failure, and otherwise hand back Data unchanged. No state is kept
 * between calls, so the methods can be called in any order.
 */
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using System;
using System.Security.Cryptography.X509Certificates;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Fetches the archive file as raw bytes. Tenant, file name and storage account go in one
        /// anonymous object, and its member names come from the parameter names, so renaming a
        /// parameter renames the field the endpoint receives.
        /// </summary>
        public byte[] GetPstArchiveContent(string tenantId, string fileName, string storageAccountName)
        {
            // RunSync lets this synchronous method use the same async POST helper as the awaitable
            // variant, so both variants share one request path.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPstArchiveContent"),
                new
                {
                    tenantId,
                    fileName,
                    storageAccountName
                }));

            // A failed call never returns null or partial data: it turns into the exception built
            // from the response. Callers see only a successful Data or a throw.
            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable twin of GetPstArchiveContent. The route string and body shape are
        /// repeated, so a change to either must be made in both methods.
        /// </summary>
        public async System.Threading.Tasks.Task<byte[]> GetPstArchiveContentAsync(string tenantId, string fileName, string storageAccountName)
        {
            var result = await SendPostRequestAsync<byte[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPstArchiveContent"),
                new
                {
                    tenantId,
                    fileName,
                    storageAccountName
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Unlike the content request, this body carries a key and no tenant ID. The endpoint
        /// builds the link, and the method returns the deserialized Uri as received.
        /// </summary>
        public Uri GetPstArchiveSasUri(string fileName, string storageAccountName, string key)
        {
            // The body members are fileName, storageAccountName and key, named by the parameters.
            // The order of the parameters does not matter to the endpoint, but their names do.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<Uri, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPstArchiveSasUri"),
                new
                {
                    fileName,
                    storageAccountName,
                    key
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable form of GetPstArchiveSasUri, with the same route, body and error handling.
        /// </summary>
        public async System.Threading.Tasks.Task<Uri> GetPstArchiveSasUriAsync(string fileName, string storageAccountName, string key)
        {
            var result = await SendPostRequestAsync<Uri, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPstArchiveSasUri"),
                new
                {
                    fileName,
                    storageAccountName,
                    key
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Lists watchlists. The tenant settings and the request object are sent as two named
        /// members, o365Settings and request, rather than being merged into one object.
        /// </summary>
        public SentinelWatchlist[] GetSentinelWatchLists(
            OrganizationO365Settings o365Settings,
            GetSentinelWatchlistsRequest request)
        {
            // The response is deserialized as an array, and Data is passed through without a null
            // or length check.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<SentinelWatchlist[], Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSentinelWatchLists"),
                new
                {
                    o365Settings,
                    request
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable twin of GetSentinelWatchLists. It follows the same two-member body rule as
        /// every watchlist call in this class.
        /// </summary>
        public async System.Threading.Tasks.Task<SentinelWatchlist[]> GetSentinelWatchListsAsync(
            OrganizationO365Settings o365Settings,
            GetSentinelWatchlistsRequest request)
        {
            var result = await SendPostRequestAsync<SentinelWatchlist[], Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSentinelWatchLists"),
                new
                {
                    o365Settings,
                    request
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// A single endpoint serves both creating and updating a watchlist. Which action happens is
        /// decided on the server from the request contents, and the returned watchlist is whatever
        /// the server reports.
        /// </summary>
        public SentinelWatchlist CreateOrUpdateSentinelWatchList(
            OrganizationO365Settings o365Settings,
            CreateOrUpdateSentinelWatchlistRequest request)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<SentinelWatchlist, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateSentinelWatchList"),
                new
                {
                    o365Settings,
                    request
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable form of CreateOrUpdateSentinelWatchList. It posts to the same route and
        /// body and returns the server's watchlist.
        /// </summary>
        public async System.Threading.Tasks.Task<SentinelWatchlist> CreateOrUpdateSentinelWatchListAsync(
            OrganizationO365Settings o365Settings,
            CreateOrUpdateSentinelWatchlistRequest request)
        {
            var result = await SendPostRequestAsync<SentinelWatchlist, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateSentinelWatchList"),
                new
                {
                    o365Settings,
                    request
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Deletion returns nothing, so it uses the non-generic SendPostRequestAsync overload. The
        /// result is read only for IsSuccess and GetException.
        /// </summary>
        public void DeleteSentinelWatchList(
            OrganizationO365Settings o365Settings,
            DeleteSentinelWatchlistRequest request)
        {
            // Nothing is deserialized here. A successful response ends the method, and a failure
            // becomes an exception.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteSentinelWatchList"),
                new
                {
                    o365Settings,
                    request
                }));

            // Without this check a failed delete would pass silently, because the method has no
            // return value the caller could inspect.
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// The awaitable delete. It completes normally only when the server reports success.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteSentinelWatchListAsync(
            OrganizationO365Settings o365Settings,
            DeleteSentinelWatchlistRequest request)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteSentinelWatchList"),
                new
                {
                    o365Settings,
                    request
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Reads the rows of one watchlist. The request object selects which watchlist the server
        /// reads.
        /// </summary>
        public SentinelWatchlistItem[] GetSentinelWatchListItems(
            OrganizationO365Settings o365Settings,
            GetSentinelWatchlistItemsRequest request)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<SentinelWatchlistItem[], Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSentinelWatchListItems"),
                new
                {
                    o365Settings,
                    request
                }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable form of GetSentinelWatchListItems, with the same route and body.
        /// </summary>
        public async System.Threading.Tasks.Task<SentinelWatchlistItem[]> GetSentinelWatchListItemsAsync(
            OrganizationO365Settings o365Settings,
            GetSentinelWatchlistItemsRequest request)
        {
            var result = await SendPostRequestAsync<SentinelWatchlistItem[], Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSentinelWatchListItems"),
                new
                {
                    o365Settings,
                    request
                });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Removes a single watchlist item. It follows the same void pattern as
        /// DeleteSentinelWatchList: success means the method returns, and failure throws.
        /// </summary>
        public void DeleteSentinelWatchListItem(
            OrganizationO365Settings o365Settings,
            DeleteSentinelWatchlistItemRequest request)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteSentinelWatchListItem"),
                new
                {
                    o365Settings,
                    request
                }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// The awaitable item delete. Its route and body must match the blocking version.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteSentinelWatchListItemAsync(
            OrganizationO365Settings o365Settings,
            DeleteSentinelWatchlistItemRequest request)
        {
            var result = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteSentinelWatchListItem"),
                new
                {
                    o365Settings,
                    request
                });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// This is the one call in the class that posts the settings object itself as the body, not
        /// wrapped in an anonymous object. The endpoint therefore receives the settings fields at
        /// the top level rather than under an o365Settings member.
        /// </summary>
        public AzureSubscriptionModel[] GetAzureSubscriptions(OrganizationO365Settings o365Settings)
        {
            // Passing o365Settings bare here is deliberate. Wrapping it as new { o365Settings }
            // would change the body shape that the GetAzureSubscriptions endpoint receives.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureSubscriptionModel[], Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureSubscriptions"),
                o365Settings));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable form of GetAzureSubscriptions. It also posts the bare settings object.
        /// </summary>
        public async System.Threading.Tasks.Task<AzureSubscriptionModel[]> GetAzureSubscriptionsAsync(OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<AzureSubscriptionModel[], Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureSubscriptions"),
                o365Settings);

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The subscriptionId is typically a value taken from GetAzureSubscriptions results. The
        /// code passes it through as a string without validation.
        /// </summary>
        public AzureOMSWorkspace[] GetAzureWorkspacesSimplify(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AzureOMSWorkspace[], Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureWorkspacesSimplify"),
                new { o365Settings, subscriptionId }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable twin of GetAzureWorkspacesSimplify, with the same two-member body.
        /// </summary>
        public async System.Threading.Tasks.Task<AzureOMSWorkspace[]> GetAzureWorkspacesSimplifyAsync(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            var result = await SendPostRequestAsync<AzureOMSWorkspace[], Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureWorkspacesSimplify"),
                new { o365Settings, subscriptionId });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Looks up one MDM application by appId together with the tenant settings, and returns the
        /// single model the server sends.
        /// </summary>
        public MdmApplicationModel GetMdmApplication(OrganizationO365Settings o365Settings, string appId)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<MdmApplicationModel, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMdmApplication"),
                new { o365Settings, appId }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable form of GetMdmApplication.
        /// </summary>
        public async System.Threading.Tasks.Task<MdmApplicationModel> GetMdmApplicationAsync(OrganizationO365Settings o365Settings, string appId)
        {
            var result = await SendPostRequestAsync<MdmApplicationModel, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMdmApplication"),
                new { o365Settings, appId });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The top parameter is nullable and is posted as-is, so a null value is sent as a null
        /// member rather than being left out or replaced by a default here.
        /// </summary>
        public SecureScoresModel GetSecureScores(OrganizationO365Settings o365Settings, int? top)
        {
            // For example, GetSecureScores(settings, 5) posts { o365Settings, top = 5 }, while
            // passing null posts top as null and leaves the choice of limit to the server.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<SecureScoresModel, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecureScores"),
                new { o365Settings, top }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable form of GetSecureScores, carrying the same nullable top.
        /// </summary>
        public async System.Threading.Tasks.Task<SecureScoresModel> GetSecureScoresAsync(OrganizationO365Settings o365Settings, int? top)
        {
            var result = await SendPostRequestAsync<SecureScoresModel, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSecureScores"),
                new { o365Settings, top });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The status parameter is a nullable enum and is forwarded unchanged. Null is sent when
        /// the caller asks for no status filter, and any filtering happens on the server.
        /// </summary>
        public WindowsDefenderRecommendations GetWindowsDefenderRecommendations(OrganizationO365Settings o365Settings, WindowsDefenderRecommendationStatusEnum? status)
        {
            // The enum is placed in the body under the member name status. How it is serialized
            // depends on the base proxy's POST helper.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<WindowsDefenderRecommendations, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsDefenderRecommendations"),
                new { o365Settings, status }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The awaitable form of GetWindowsDefenderRecommendations. It is the last operation pair,
        /// and it follows the same check-then-return pattern as the rest of the class.
        /// </summary>
        public async System.Threading.Tasks.Task<WindowsDefenderRecommendations> GetWindowsDefenderRecommendationsAsync(OrganizationO365Settings o365Settings, WindowsDefenderRecommendationStatusEnum? status)
        {
            var result = await SendPostRequestAsync<WindowsDefenderRecommendations, Object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsDefenderRecommendations"),
                new { o365Settings, status });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }
    }
}
