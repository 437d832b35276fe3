/*
 * Passes Azure and Copilot queries to server routes under "MicrosoftOnlineServices/" through the
 * inherited SendPostRequestAsync and hands back the typed result. Most queries come as a pair: an
 * async method that awaits the request, and a synchronous twin that runs the same request through
 * AsyncHelpers.RunSync. Both forms build the route with EnviromentHelper.GetUri and check
 * IsSuccess before reading Data. On failure they throw what GetException returns; on success they
 * return Data unchanged. None of these methods reads or writes instance state of its own, so they
 * can be called in any order.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy: ServiceProxy
    {
        /// <summary>
        /// Sends the settings, resource group and VM name as one body object and returns whatever
        /// extension array comes back, with no filtering or sorting on this side.
        /// </summary>
        public async Task<AzureVmExtensionItem[]> GetVirtualMachineExtensionsAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string vmName)
        {
            // The anonymous object uses projection initializers, so its member names are the
            // parameter names; renaming a parameter silently changes the body the endpoint
            // receives.
            var responseData = await SendPostRequestAsync<AzureVmExtensionItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetVirtualMachineExtensions"), new
            {
                o365Settings, resourceGroupName, vmName  
            });
            // A failed response is thrown as an exception rather than turned into null or an empty
            // array, so a caller never mistakes a failed request for "no extensions".
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            // Data is not checked for null, so a successful response with no payload reaches the
            // caller as null.
            return responseData.Data;
        }

        /// <summary>
        /// Synchronous twin of GetManagedDisksAsync: same route and same body; only the waiting
        /// differs.
        /// </summary>
        public AzureManagedDiskItem[] GetManagedDisks(OrganizationO365Settings o365Settings)
        {
            // Here the settings object itself is the whole request body, not wrapped in a member
            // named o365Settings. The body therefore has the shape of OrganizationO365Settings,
            // unlike the methods that send extra arguments.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<AzureManagedDiskItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetManagedDisks"), o365Settings));
            // The response is checked before Data is read, so a failed call always ends in an
            // exception and never in a return value.
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<AzureManagedDiskItem[]> GetManagedDisksAsync(OrganizationO365Settings o365Settings)
        {
            // Same body shape as the synchronous form: the bare settings object.
            var responseData = await SendPostRequestAsync<AzureManagedDiskItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetManagedDisks"), o365Settings);
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// Synchronous twin of GetLogAnalyticsWorkspaceTablesAsync; both must keep the same route
        /// string and body members for the two to stay interchangeable.
        /// </summary>
        public AzureLogAnalyticsTableItem[] GetLogAnalyticsWorkspaceTables(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            // The body carries three members, o365Settings, resourceGroupName and workspaceName,
            // named after the parameters, so the server side binds by those names.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<AzureLogAnalyticsTableItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetLogAnalyticsWorkspaceTables"), new { o365Settings, resourceGroupName, workspaceName }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Identical request to the synchronous form; callers on an async path should use this one,
        /// since the twin wraps the same call in AsyncHelpers.RunSync.
        /// </summary>
        public async Task<AzureLogAnalyticsTableItem[]> GetLogAnalyticsWorkspaceTablesAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            var responseData = await SendPostRequestAsync<AzureLogAnalyticsTableItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetLogAnalyticsWorkspaceTables"), new { o365Settings, resourceGroupName, workspaceName });
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        public AzureDataCollectionEndpointItem[] GetDataCollectionEndpoints(OrganizationO365Settings o365Settings)
        {
            // The bare settings object is the body, so no resource group or other scope is sent
            // with this query.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<AzureDataCollectionEndpointItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDataCollectionEndpoints"), o365Settings));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Same route and bare-settings body as GetDataCollectionEndpoints; the result array is
        /// returned as received.
        /// </summary>
        public async Task<AzureDataCollectionEndpointItem[]> GetDataCollectionEndpointsAsync(OrganizationO365Settings o365Settings)
        {
            var responseData = await SendPostRequestAsync<AzureDataCollectionEndpointItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDataCollectionEndpoints"), o365Settings);
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// The "Read" suffix is part of the route name too, so the method name and the route string
        /// must change together if either is renamed.
        /// </summary>
        public DataCollectionRuleAssociationModel[] GetDataCollectionRuleAssociationsRead(OrganizationO365Settings o365Settings, string resourceGroupName)
        {
            // The body has two members, o365Settings and resourceGroupName.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<DataCollectionRuleAssociationModel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDataCollectionRuleAssociationsRead"), new { o365Settings, resourceGroupName }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<DataCollectionRuleAssociationModel[]> GetDataCollectionRuleAssociationsReadAsync(OrganizationO365Settings o365Settings, string resourceGroupName)
        {
            var responseData = await SendPostRequestAsync<DataCollectionRuleAssociationModel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDataCollectionRuleAssociationsRead"), new { o365Settings, resourceGroupName });
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }
        /// <summary>
        /// Sends period as an opaque string; no format or range is checked here, so an unsupported
        /// value is only caught by the server and surfaces through GetException.
        /// </summary>
        public CopilotUsageUserDetailItem[] GetCopilotUsageUserDetail(OrganizationO365Settings o365Settings, string period)
        {
            // The body holds o365Settings and period.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<CopilotUsageUserDetailItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCopilotUsageUserDetail"), new { o365Settings, period }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<CopilotUsageUserDetailItem[]> GetCopilotUsageUserDetailAsync(OrganizationO365Settings o365Settings, string period)
        {
            var responseData = await SendPostRequestAsync<CopilotUsageUserDetailItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCopilotUsageUserDetail"), new { o365Settings, period });
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// Returns the response Data typed as string, not parsed into a model, so any structure in
        /// it is left for the caller to read.
        /// </summary>
        public string GetCopilotUserCountSummary(OrganizationO365Settings o365Settings, string period)
        {
            // The generic argument string is the Data type, so the result stays a string here;
            // changing it to a model type would change what callers receive.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCopilotUserCountSummary"), new { o365Settings, period }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Async form of the summary query; same string result and the same unchecked period value.
        /// </summary>
        public async Task<string> GetCopilotUserCountSummaryAsync(OrganizationO365Settings o365Settings, string period)
        {
            var responseData = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCopilotUserCountSummary"), new { o365Settings, period });
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// Shares its body shape and string result with GetCopilotUserCountSummary; only the route
        /// differs, so mixing up the route strings would return the wrong report with no type
        /// error.
        /// </summary>
        public string GetCopilotUserCountTrend(OrganizationO365Settings o365Settings, string period)
        {
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCopilotUserCountTrend"), new { o365Settings, period }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// The same period string goes to the trend route; nothing here aligns it with the summary
        /// call.
        /// </summary>
        public async Task<string> GetCopilotUserCountTrendAsync(OrganizationO365Settings o365Settings, string period)
        {
            var responseData = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCopilotUserCountTrend"), new { o365Settings, period });
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// Fetches the whole grant report in one call, with no paging arguments. For large tenants,
        /// GetOAuth2PermissionGrantsReportPage takes a page size and token instead.
        /// </summary>
        public OAuth2PermissionGrantReportItem[] GetOAuth2PermissionGrantsReport(OrganizationO365Settings o365Settings)
        {
            // The bare settings object is the body, as with the other settings-only queries.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<OAuth2PermissionGrantReportItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOAuth2PermissionGrantsReport"), o365Settings));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<OAuth2PermissionGrantReportItem[]> GetOAuth2PermissionGrantsReportAsync(OrganizationO365Settings o365Settings)
        {
            var responseData = await SendPostRequestAsync<OAuth2PermissionGrantReportItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOAuth2PermissionGrantsReport"), o365Settings);
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// Returns one page per call and does no paging loop itself. A caller that wants every page
        /// must pass back whatever token the returned OAuth2PermissionGrantsPage provides.
        /// </summary>
        public OAuth2PermissionGrantsPage GetOAuth2PermissionGrantsReportPage(OrganizationO365Settings o365Settings, int pageSize, string pageToken)
        {
            // pageSize and pageToken are forwarded unchecked, so zero, a negative size or a null
            // token reach the server as given.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<OAuth2PermissionGrantsPage, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOAuth2PermissionGrantsReportPage"), new { o365Settings, pageSize, pageToken }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Async form of the paged query, with the same three body members and the same
        /// one-page-per-call behaviour.
        /// </summary>
        public async Task<OAuth2PermissionGrantsPage> GetOAuth2PermissionGrantsReportPageAsync(OrganizationO365Settings o365Settings, int pageSize, string pageToken)
        {
            var responseData = await SendPostRequestAsync<OAuth2PermissionGrantsPage, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOAuth2PermissionGrantsReportPage"), new { o365Settings, pageSize, pageToken });
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// The bare settings object is the body, so the accounts are not narrowed to a resource
        /// group here.
        /// </summary>
        public AzureCognitiveServicesAccountItem[] GetCognitiveServicesAccounts(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<AzureCognitiveServicesAccountItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCognitiveServicesAccounts"), o365Settings));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<AzureCognitiveServicesAccountItem[]> GetCognitiveServicesAccountsAsync(OrganizationO365Settings o365Settings)
        {
            var responseData = await SendPostRequestAsync<AzureCognitiveServicesAccountItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCognitiveServicesAccounts"), o365Settings);
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// Needs the resource group and account name, which can be taken from an item returned by
        /// GetCognitiveServicesAccounts.
        /// </summary>
        public AzureCognitiveServicesDeploymentItem[] GetCognitiveServicesDeployments(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            // The body holds o365Settings, resourceGroupName and accountName, named after the
            // parameters.
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<AzureCognitiveServicesDeploymentItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCognitiveServicesDeployments"), new { o365Settings, resourceGroupName, accountName }));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        public async Task<AzureCognitiveServicesDeploymentItem[]> GetCognitiveServicesDeploymentsAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string accountName)
        {
            var responseData = await SendPostRequestAsync<AzureCognitiveServicesDeploymentItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetCognitiveServicesDeployments"), new { o365Settings, resourceGroupName, accountName });
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }

        /// <summary>
        /// The bare settings object is the body, like GetCognitiveServicesAccounts.
        /// </summary>
        public AzureMachineLearningWorkspaceItem[] GetMachineLearningWorkspaces(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() =>
                SendPostRequestAsync<AzureMachineLearningWorkspaceItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMachineLearningWorkspaces"), o365Settings));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }

        /// <summary>
        /// Last async twin, following the same request, check and return steps as its synchronous
        /// form.
        /// </summary>
        public async Task<AzureMachineLearningWorkspaceItem[]> GetMachineLearningWorkspacesAsync(OrganizationO365Settings o365Settings)
        {
            var responseData = await SendPostRequestAsync<AzureMachineLearningWorkspaceItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMachineLearningWorkspaces"), o365Settings);
            if (!responseData.IsSuccess)
            {
                throw responseData.GetException();
            }
            return responseData.Data;
        }
    }
}
