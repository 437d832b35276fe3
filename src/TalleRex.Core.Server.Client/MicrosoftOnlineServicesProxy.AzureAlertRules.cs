/*
 * Exposes Azure alerting, Azure resource and SharePoint Online operations on the client side, each
 * posting a request to a named endpoint under MicrosoftOnlineServices and unwrapping the reply.
 * Every method builds the endpoint address through the inherited EnviromentHelper. It sends either
 * the organization settings alone or an anonymous object bundling them with the other arguments,
 * and passes CancellationToken.None, so callers cannot cancel any call. Most operations come in
 * pairs: the async form awaits SendPostRequestAsync, while the blocking form wraps the same call
 * in AsyncHelpers.RunSync. Both forms check IsSuccess and throw the exception the response
 * supplies, so a failed call never returns a value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Sends the three arguments as one anonymous object whose member names (o365Settings,
        /// resourceGroup, name) are written out in the initializer, so renaming a C# parameter does
        /// not change the names sent. A non-success response throws before Data is touched;
        /// otherwise the alert template in Data is returned as received.
        /// </summary>
        public async Task<ActivityLogAlertTemplate> GetAzureActivityLogAlertAsync(OrganizationO365Settings o365Settings,string resourceGroup,string name)
        {
            var result = await base.SendPostRequestAsync<ActivityLogAlertTemplate,object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureActivityLogAlert"),new { o365Settings = o365Settings,resourceGroup = resourceGroup,name = name},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Blocking form of the alert rule query: RunSync takes the same task the async form awaits
        /// and returns its finished ApiResponse, so the calling thread waits for the whole round
        /// trip before the success check runs.
        /// </summary>
        public AlertTemplate[] GetAzureAlertRules(OrganizationO365Settings o365Settings)
        {
            // The settings object is the entire payload here rather than a member of an anonymous
            // object. The endpoint string must match the one in GetAzureAlertRulesAsync so both
            // forms reach the same operation.
            var result = AsyncHelpers.RunSync<ApiResponse<AlertTemplate[]>>(() => base.SendPostRequestAsync<AlertTemplate[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureAlertRules"),o365Settings,true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<AlertTemplate[]> GetAzureAlertRulesAsync(OrganizationO365Settings o365Settings)
        {
            var result = await base.SendPostRequestAsync<AlertTemplate[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureAlertRules"),o365Settings,true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Targets the separate WithDetails endpoint and is typed as AzureAlertRuleDetails. Getting
        /// details is therefore its own round trip, not an enrichment of the array from
        /// GetAzureAlertRules.
        /// </summary>
        public AzureAlertRuleDetails[] GetAzureAlertRulesWithDetails(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AzureAlertRuleDetails[]>>(() => base.SendPostRequestAsync<AzureAlertRuleDetails[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureAlertRulesWithDetails"),o365Settings,true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<AzureAlertRuleDetails[]> GetAzureAlertRulesWithDetailsAsync(OrganizationO365Settings o365Settings)
        {
            var result = await base.SendPostRequestAsync<AzureAlertRuleDetails[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureAlertRulesWithDetails"),o365Settings,true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Fetches the whole resource list in a single response. Use GetAzureResourcesPage when the
        /// caller needs to walk the list a page at a time.
        /// </summary>
        public AzureResource[] GetAzureResources(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AzureResource[]>>(() => base.SendPostRequestAsync<AzureResource[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureResources"),o365Settings,true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<AzureResource[]> GetAzureResourcesAsync(OrganizationO365Settings o365Settings)
        {
            var result = await base.SendPostRequestAsync<AzureResource[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureResources"),o365Settings,true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// pageSize and pageIndex are forwarded as given, with no range check on this side, so
        /// zero, negative or past-the-end values reach the endpoint unchanged. Whatever it answers,
        /// or the exception it reports, comes back to the caller. For example, pageSize 50 and
        /// pageIndex 2 are sent as exactly those two numbers beside the settings.
        /// </summary>
        public AzureResourcesPage GetAzureResourcesPage(OrganizationO365Settings o365Settings,int pageSize,int pageIndex)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AzureResourcesPage>>(() => base.SendPostRequestAsync<AzureResourcesPage,object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureResourcesPage"),new { o365Settings = o365Settings,pageSize = pageSize,pageIndex = pageIndex},true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Async twin of the paged query. It builds the same anonymous object with the same member
        /// names, so both forms send identical requests for identical arguments.
        /// </summary>
        public async Task<AzureResourcesPage> GetAzureResourcesPageAsync(OrganizationO365Settings o365Settings,int pageSize,int pageIndex)
        {
            var result = await base.SendPostRequestAsync<AzureResourcesPage,object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureResourcesPage"),new { o365Settings = o365Settings,pageSize = pageSize,pageIndex = pageIndex},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// resourceType is passed through as an unvalidated string; a null or empty value is not
        /// rejected here and is placed in the object as it is.
        /// </summary>
        public ActivityLogOperation[] GetAzureActivityLogOperations(OrganizationO365Settings o365Settings,string resourceType)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<ActivityLogOperation[]>>(() => base.SendPostRequestAsync<ActivityLogOperation[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureActivityLogOperations"),new { o365Settings = o365Settings,resourceType = resourceType},true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<ActivityLogOperation[]> GetAzureActivityLogOperationsAsync(OrganizationO365Settings o365Settings,string resourceType)
        {
            var result = await base.SendPostRequestAsync<ActivityLogOperation[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureActivityLogOperations"),new { o365Settings = o365Settings,resourceType = resourceType},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Keyed on resourceType like the activity log operation query, but aimed at the metric
        /// definitions endpoint and typed as MetricDefinition. The two lookups share nothing beyond
        /// the settings and the type string.
        /// </summary>
        public MetricDefinition[] GetAzureMetricDefinitions(OrganizationO365Settings o365Settings,string resourceType)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<MetricDefinition[]>>(() => base.SendPostRequestAsync<MetricDefinition[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureMetricDefinitions"),new { o365Settings = o365Settings,resourceType = resourceType},true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<MetricDefinition[]> GetAzureMetricDefinitionsAsync(OrganizationO365Settings o365Settings,string resourceType)
        {
            var result = await base.SendPostRequestAsync<MetricDefinition[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureMetricDefinitions"),new { o365Settings = o365Settings,resourceType = resourceType},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// The workspace is identified only by the workspaceResourceId string sent with the
        /// settings; no check of its form is made before the post.
        /// </summary>
        public SavedSearch[] GetAzureSavedSearches(OrganizationO365Settings o365Settings,string workspaceResourceId)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<SavedSearch[]>>(() => base.SendPostRequestAsync<SavedSearch[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureSavedSearches"),new { o365Settings = o365Settings,workspaceResourceId = workspaceResourceId},true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<SavedSearch[]> GetAzureSavedSearchesAsync(OrganizationO365Settings o365Settings,string workspaceResourceId)
        {
            var result = await base.SendPostRequestAsync<SavedSearch[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureSavedSearches"),new { o365Settings = o365Settings,workspaceResourceId = workspaceResourceId},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Forwards the LogAlertRuleRequest beside the settings and returns the
        /// LogAlertActionTemplate from Data. Whether an existing action is replaced or a new one is
        /// made is left to the endpoint, since this method only relays the request.
        /// </summary>
        public LogAlertActionTemplate CreateOrUpdateAzureLogAlertAction(OrganizationO365Settings o365Settings,LogAlertRuleRequest request)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<LogAlertActionTemplate>>(() => base.SendPostRequestAsync<LogAlertActionTemplate,object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureLogAlertAction"),new { o365Settings = o365Settings,request = request},true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<LogAlertActionTemplate> CreateOrUpdateAzureLogAlertActionAsync(OrganizationO365Settings o365Settings,LogAlertRuleRequest request)
        {
            var result = await base.SendPostRequestAsync<LogAlertActionTemplate,object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureLogAlertAction"),new { o365Settings = o365Settings,request = request},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Void operations use the non-generic SendPostRequestAsync and ApiResponse, so success
        /// carries no data and the only outcome signal is the exception thrown on failure. The
        /// endpoint string is spelled exactly like the method name and must stay in step with the
        /// async form below.
        /// </summary>
        public void DeleteAzureAzureLogAlertAction(OrganizationO365Settings o365Settings,string templateName)
        {
            var result = AsyncHelpers.RunSync<ApiResponse>(() => base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureAzureLogAlertAction"),new { o365Settings = o365Settings,templateName = templateName},true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
        }
        /// <summary>
        /// Awaits the same non-generic post. Because nothing is returned, a caller that ignores the
        /// task also misses the exception raised on failure.
        /// </summary>
        public async Task DeleteAzureAzureLogAlertActionAsync(OrganizationO365Settings o365Settings,string templateName)
        {
            var result = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureAzureLogAlertAction"),new { o365Settings = o365Settings,templateName = templateName},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
        }
        /// <summary>
        /// A false Data value is a successful reply and is returned as false, whereas a failed
        /// request throws. Callers must treat an exception and false as distinct outcomes.
        /// </summary>
        public bool VerifySharePointOnlineSiteAvailability(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<bool>>(() => base.SendPostRequestAsync<bool,object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifySharePointOnlineSiteAvailability"),o365Settings,true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<bool> VerifySharePointOnlineSiteAvailabilityAsync(OrganizationO365Settings o365Settings)
        {
            var result = await base.SendPostRequestAsync<bool,object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifySharePointOnlineSiteAvailability"),o365Settings,true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// withDetails travels as a boolean member of the request object, so one endpoint serves
        /// both the plain and the detailed listing. Which fields are filled in is decided by the
        /// reply, not here.
        /// </summary>
        public SharePointOnlineSiteCollection[] GetAllSharePointOnlineSiteCollections(OrganizationO365Settings o365Settings,bool withDetails)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<SharePointOnlineSiteCollection[]>>(() => base.SendPostRequestAsync<SharePointOnlineSiteCollection[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllSharePointOnlineSiteCollections"),new { o365Settings = o365Settings,withDetails = withDetails},true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<SharePointOnlineSiteCollection[]> GetAllSharePointOnlineSiteCollectionsAsync(OrganizationO365Settings o365Settings,bool withDetails)
        {
            var result = await base.SendPostRequestAsync<SharePointOnlineSiteCollection[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllSharePointOnlineSiteCollections"),new { o365Settings = o365Settings,withDetails = withDetails},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Returns the integer array from Data as received, with no mapping or validation of the
        /// codes on this side.
        /// </summary>
        public int[] GetSharePointOnlineSupportedLanguages(OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<int[]>>(() => base.SendPostRequestAsync<int[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointOnlineSupportedLanguages"),o365Settings,true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        public async Task<int[]> GetSharePointOnlineSupportedLanguagesAsync(OrganizationO365Settings o365Settings)
        {
            var result = await base.SendPostRequestAsync<int[],object>(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSharePointOnlineSupportedLanguages"),o365Settings,true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
            return result.Data;
        }
        /// <summary>
        /// Unlike the other methods, the settings come second and travel under the member name
        /// settings rather than o365Settings, beside siteProps. Changing either name in the
        /// initializer changes the object that is sent.
        /// </summary>
        public void CreateSharePointOnlineSiteCollection(SharePointOnlineSiteCollection siteProps,OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync<ApiResponse>(() => base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateSharePointOnlineSiteCollection"),new { siteProps = siteProps,settings = settings},true,CancellationToken.None));
            if(!result.IsSuccess) { throw result.GetException(); }
        }
        /// <summary>
        /// Async form of site collection creation. It builds the same siteProps and settings object
        /// and completes only after the success check, so a returned task that finishes without
        /// error means the endpoint reported success.
        /// </summary>
        public async Task CreateSharePointOnlineSiteCollectionAsync(SharePointOnlineSiteCollection siteProps,OrganizationO365Settings settings)
        {
            var result = await base.SendPostRequestAsync(base.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateSharePointOnlineSiteCollection"),new { siteProps = siteProps,settings = settings},true,CancellationToken.None);
            if(!result.IsSuccess) { throw result.GetException(); }
        }
    }
}
