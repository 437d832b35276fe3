/*
 * Forwards Office 365 usage-report, SharePoint tenant, Azure storage, SQL and advisor queries to a
 * remote service, one route per query under MicrosoftOnlineServices/. Every method builds its
 * route with EnviromentHelper.GetUri, hands the route and a request body to the inherited
 * SendPostRequestAsync, and unwraps the returned ApiResponse. If IsSuccess is false, the exception
 * from GetException is thrown; otherwise Data is returned. Most queries come as a pair: a
 * Task-returning method that awaits the call, and a blocking method that runs the identical call
 * through AsyncHelpers.RunSync. No state is kept between calls, and each request carries the
 * OrganizationO365Settings passed in.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Blocking counterpart of GetSharePointSiteUsageDetailCsvAsync, with the same route and
        /// body; the task is driven through AsyncHelpers.RunSync so callers get the string
        /// directly. The body is an anonymous object whose property names come from the parameter
        /// names, o365Settings and period, so renaming either parameter renames the property
        /// carried in the body. period is passed on as given, with no check here for null, empty or
        /// format.
        /// </summary>
        public string GetSharePointSiteUsageDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointSiteUsageDetailCsv"), new { o365Settings, period }));
            // A failed response is never handed back to the caller; the exception built by
            // GetException is thrown instead, so callers deal with failure through try/catch
            // rather than by checking a flag.
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same request the synchronous method runs. Each method of the pair spells out
        /// the route string separately rather than sharing a constant, so a change to the route
        /// must be made in both places or the two methods will hit different endpoints.
        /// </summary>
        public async Task<string> GetSharePointSiteUsageDetailCsvAsync(OrganizationO365Settings o365Settings, string period)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointSiteUsageDetailCsv"), new { o365Settings, period });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same pattern on the GetOffice365ActiveUserDetailCsv route. The response is typed as
        /// string, so whatever text the service returns reaches the caller as-is, with no parsing
        /// into rows here.
        /// </summary>
        public string GetOffice365ActiveUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOffice365ActiveUserDetailCsv"), new { o365Settings, period }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async half of the active-user report pair. Its body and route must match the blocking
        /// method above so both return the same data.
        /// </summary>
        public async Task<string> GetOffice365ActiveUserDetailCsvAsync(OrganizationO365Settings o365Settings, string period)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOffice365ActiveUserDetailCsv"), new { o365Settings, period });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Uses the same two-property body, o365Settings and period, as the other CSV report calls;
        /// only the route differs. Adding another report of this kind means copying a pair of
        /// methods and changing the route in both.
        /// </summary>
        public string GetEmailActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEmailActivityUserDetailCsv"), new { o365Settings, period }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<string> GetEmailActivityUserDetailCsvAsync(OrganizationO365Settings o365Settings, string period)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEmailActivityUserDetailCsv"), new { o365Settings, period });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Teams user-activity report, built the same way. The first generic argument of
        /// SendPostRequestAsync, string, sets the type of result.Data that is returned.
        /// </summary>
        public string GetTeamsUserActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsUserActivityUserDetailCsv"), new { o365Settings, period }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of the Teams report; a failed response throws from this method when the
        /// task is awaited, not when it is created.
        /// </summary>
        public async Task<string> GetTeamsUserActivityUserDetailCsvAsync(OrganizationO365Settings o365Settings, string period)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsUserActivityUserDetailCsv"), new { o365Settings, period });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// OneDrive activity report, with the same body shape and the same rule of throwing on
        /// failure as the other CSV calls.
        /// </summary>
        public string GetOneDriveActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOneDriveActivityUserDetailCsv"), new { o365Settings, period }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async OneDrive report; the route must stay identical to the blocking method above.
        /// </summary>
        public async Task<string> GetOneDriveActivityUserDetailCsvAsync(OrganizationO365Settings o365Settings, string period)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOneDriveActivityUserDetailCsv"), new { o365Settings, period });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// SharePoint activity report. The route name differs from GetSharePointSiteUsageDetailCsv
        /// by one word, so the two are easy to mix up when copying.
        /// </summary>
        public string GetSharePointActivityUserDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointActivityUserDetailCsv"), new { o365Settings, period }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<string> GetSharePointActivityUserDetailCsvAsync(OrganizationO365Settings o365Settings, string period)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointActivityUserDetailCsv"), new { o365Settings, period });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Service user-counts report, sent with the same o365Settings and period body as the
        /// detail reports.
        /// </summary>
        public string GetOffice365ServicesUserCountsCsv(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOffice365ServicesUserCountsCsv"), new { o365Settings, period }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async user-counts report, mirroring the blocking method above.
        /// </summary>
        public async Task<string> GetOffice365ServicesUserCountsCsvAsync(OrganizationO365Settings o365Settings, string period)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOffice365ServicesUserCountsCsv"), new { o365Settings, period });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Last of the period-based CSV reports in this file; it follows the same route, body and
        /// throw-on-failure pattern.
        /// </summary>
        public string GetMailboxUsageDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxUsageDetailCsv"), new { o365Settings, period }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<string> GetMailboxUsageDetailCsvAsync(OrganizationO365Settings o365Settings, string period)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMailboxUsageDetailCsv"), new { o365Settings, period });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Unlike the report calls, the settings object itself is the body rather than being
        /// wrapped in an anonymous object. The receiver therefore gets the OrganizationO365Settings
        /// properties at the top level instead of under an o365Settings property. Because a failed
        /// call throws, a false result here only ever comes from a successful response.
        /// </summary>
        public bool GetReportNamesConcealed(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<bool>>(() => SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetReportNamesConcealed"), o365Settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form; the body is likewise the settings object unwrapped, so both methods of the
        /// pair send the same shape.
        /// </summary>
        public async Task<bool> GetReportNamesConcealedAsync(OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetReportNamesConcealed"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the settings object unwrapped and returns a SharePointTenantSettingsModel, the
        /// type named as the first generic argument of SendPostRequestAsync.
        /// </summary>
        public SharePointTenantSettingsModel GetSharePointTenantSettings(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<SharePointTenantSettingsModel>>(() => SendPostRequestAsync<SharePointTenantSettingsModel, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointTenantSettings"), o365Settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable version of the tenant-settings query, with the same route and the same
        /// unwrapped body.
        /// </summary>
        public async Task<SharePointTenantSettingsModel> GetSharePointTenantSettingsAsync(OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<SharePointTenantSettingsModel, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointTenantSettings"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Returns an array of AzureStorageAccountsItem and takes only the settings. The two
        /// storage calls below also need a resourceGroupName and an accountName, which the caller
        /// has to supply.
        /// </summary>
        public AzureStorageAccountsItem[] GetStorageAccounts(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AzureStorageAccountsItem[]>>(() => SendPostRequestAsync<AzureStorageAccountsItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStorageAccounts"), o365Settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of the storage-account listing, throwing on failure just as the blocking form
        /// does.
        /// </summary>
        public async Task<AzureStorageAccountsItem[]> GetStorageAccountsAsync(OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<AzureStorageAccountsItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStorageAccounts"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The body has three properties, o365Settings, resourceGroupName and accountName, named
        /// after the parameters. Neither string is checked here, so null or empty values are passed
        /// on as they are.
        /// </summary>
        public AzureStorageContainerItem[] GetStorageContainers(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AzureStorageContainerItem[]>>(() => SendPostRequestAsync<AzureStorageContainerItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStorageContainers"), new { o365Settings, resourceGroupName, accountName }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<AzureStorageContainerItem[]> GetStorageContainersAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            var result = await SendPostRequestAsync<AzureStorageContainerItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStorageContainers"), new { o365Settings, resourceGroupName, accountName });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Uses the same three-property body as GetStorageContainers, but a different route, and
        /// returns a single AzureStorageDataProtection instead of an array.
        /// </summary>
        public AzureStorageDataProtection GetStorageDataProtection(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AzureStorageDataProtection>>(() => SendPostRequestAsync<AzureStorageDataProtection, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStorageDataProtection"), new { o365Settings, resourceGroupName, accountName }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<AzureStorageDataProtection> GetStorageDataProtectionAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            var result = await SendPostRequestAsync<AzureStorageDataProtection, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetStorageDataProtection"), new { o365Settings, resourceGroupName, accountName });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the settings object unwrapped, as GetStorageAccounts does, and returns an array of
        /// AzureSqlServerItem.
        /// </summary>
        public AzureSqlServerItem[] GetSqlServers(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AzureSqlServerItem[]>>(() => SendPostRequestAsync<AzureSqlServerItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlServers"), o365Settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<AzureSqlServerItem[]> GetSqlServersAsync(OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<AzureSqlServerItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSqlServers"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Offered only in blocking form, through AsyncHelpers.RunSync, like the synchronous half
        /// of each pair above. The category string is placed in the body beside o365Settings
        /// without any check, and the result is an array of AzureAdvisorRecommendationItem.
        /// </summary>
        public AzureAdvisorRecommendationItem[] GetAdvisorRecommendationsByCategory(OrganizationO365Settings o365Settings, string category)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AzureAdvisorRecommendationItem[]>>(() => SendPostRequestAsync<AzureAdvisorRecommendationItem[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAdvisorRecommendationsByCategory"), new { o365Settings, category }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
    }
}
