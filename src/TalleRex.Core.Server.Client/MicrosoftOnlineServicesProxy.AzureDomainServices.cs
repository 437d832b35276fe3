/*
 * Exposes Azure domain-service, location, resource-group, virtual-network and OMS-workspace
 * operations, plus a distribution-group update, as blocking and awaitable methods that forward
 * their arguments to a server endpoint. Every method builds its URI with EnviromentHelper.GetUri
 * from "MicrosoftOnlineServices/" plus an action name that matches the method name without the
 * Async suffix. It then posts a body through SendPostRequestAsync with the flag true and checks
 * IsSuccess. A failed response is turned into an exception by GetException and thrown, while a
 * successful one yields Data for methods with a result and nothing otherwise. The blocking
 * variants pass the same call to AsyncHelpers.RunSync, so a method and its Async twin must keep
 * sending the same path and body.
 */
using System;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Base.BaseProxy;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common.Enums;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Sends all ten arguments in one anonymous object whose property names come from the
        /// parameter names, so renaming a parameter renames the field in the body. No argument is
        /// checked here, so empty or null names and address ranges are posted as given.
        /// </summary>
        public void CreateAzureADDomainService(OrganizationO365Settings o365Settings, string azureLocation, string managedDomain, string resourceGroupName, string virtualNetworkName, string virtualNetworkAddressSpace, string domainServiceSubnetName, string workloadSubnetName, string domainServiceSubnetAddressRange, string workloadSubnetAddressRange)
        {
            // The post is handed to AsyncHelpers.RunSync as a lambda, and its result is used as
            // the response. This call uses the SendPostRequestAsync overload without a result
            // type, so there is no Data to return.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAzureADDomainService"), new { o365Settings, azureLocation, managedDomain, resourceGroupName, virtualNetworkName, virtualNetworkAddressSpace, domainServiceSubnetName, workloadSubnetName, domainServiceSubnetAddressRange, workloadSubnetAddressRange }, true));
            // A failed call never returns normally: GetException supplies the exception that is
            // thrown, so callers see server-side failure only by catching it.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Posts the same path and body as CreateAzureADDomainService. A change to the body of one
        /// must be copied to the other, or the two entry points will send different requests.
        /// </summary>
        public async System.Threading.Tasks.Task CreateAzureADDomainServiceAsync(OrganizationO365Settings o365Settings, string azureLocation, string managedDomain, string resourceGroupName, string virtualNetworkName, string virtualNetworkAddressSpace, string domainServiceSubnetName, string workloadSubnetName, string domainServiceSubnetAddressRange, string workloadSubnetAddressRange)
        {
            // Awaits SendPostRequestAsync directly instead of going through RunSync, so the caller
            // can await the request rather than block on it.
            var response = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAzureADDomainService"), new { o365Settings, azureLocation, managedDomain, resourceGroupName, virtualNetworkName, virtualNetworkAddressSpace, domainServiceSubnetName, workloadSubnetName, domainServiceSubnetAddressRange, workloadSubnetAddressRange }, true);
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Takes ExchangeOnlineCredentials instead of OrganizationO365Settings. The members array
        /// and the updateType value are sent unchanged, and nothing here decides how updateType is
        /// applied to the group named by identity.
        /// </summary>
        public void UpdateDistributionGroupMembers(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineAccount[] members, UpdateType updateType)
        {
            // The body has four properties, credentials, identity, members and updateType, each
            // named after its parameter. A null or empty members array is posted as given.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDistributionGroupMembers"), new { credentials, identity, members, updateType }, true));
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Uses the same endpoint and body as UpdateDistributionGroupMembers, but awaits the post
        /// instead of running it through RunSync.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateDistributionGroupMembersAsync(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineAccount[] members, UpdateType updateType)
        {
            var response = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateDistributionGroupMembers"), new { credentials, identity, members, updateType }, true);
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// The removeVirtualNetworkAndResourceGroup flag is posted next to the settings and is not
        /// acted on locally. Both true and false reach the server the same way.
        /// </summary>
        public void RemoveAzureADDomainService(OrganizationO365Settings o365Settings, bool removeVirtualNetworkAndResourceGroup)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveAzureADDomainService"), new { o365Settings, removeVirtualNetworkAndResourceGroup }, true));
            // Only IsSuccess is read, because the call carries no result.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        public async System.Threading.Tasks.Task RemoveAzureADDomainServiceAsync(OrganizationO365Settings o365Settings, bool removeVirtualNetworkAndResourceGroup)
        {
            var response = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveAzureADDomainService"), new { o365Settings, removeVirtualNetworkAndResourceGroup }, true);
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Unlike the methods that wrap their arguments, this one posts the o365Settings object
        /// itself as the body. Its fields therefore arrive at the top level rather than under an
        /// o365Settings property.
        /// </summary>
        public AzureLocation[] GetAzureDomainServiceLocations(OrganizationO365Settings o365Settings)
        {
            // The method returns response.Data as AzureLocation[], so the first type argument
            // fixes the type that Data is read as.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureLocation[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureDomainServiceLocations"), o365Settings, true));
            if (!response.IsSuccess)
                throw response.GetException();
            // Data is read only after the IsSuccess check, so data from a failed response is never
            // handed back.
            return response.Data;
        }

        /// <summary>
        /// Posts the bare settings object, like the blocking GetAzureDomainServiceLocations, so the
        /// two stay interchangeable.
        /// </summary>
        public async System.Threading.Tasks.Task<AzureLocation[]> GetAzureDomainServiceLocationsAsync(OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<AzureLocation[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureDomainServiceLocations"), o365Settings, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// providerNameSpace and resourceTypeName go into the body with the settings, so this one
        /// endpoint can list locations for whatever resource type the caller names.
        /// </summary>
        public AzureLocation[] GetAzureLocationsForResourceType(OrganizationO365Settings o365Settings, string providerNameSpace, string resourceTypeName)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureLocation[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureLocationsForResourceType"), new { o365Settings, providerNameSpace, resourceTypeName }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the same three-property body as GetAzureLocationsForResourceType.
        /// </summary>
        public async System.Threading.Tasks.Task<AzureLocation[]> GetAzureLocationsForResourceTypeAsync(OrganizationO365Settings o365Settings, string providerNameSpace, string resourceTypeName)
        {
            var response = await this.SendPostRequestAsync<AzureLocation[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureLocationsForResourceType"), new { o365Settings, providerNameSpace, resourceTypeName }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The body is the settings object alone, with no wrapper. The resource groups come back in
        /// Data once the success check passes.
        /// </summary>
        public AzureResourceGroup[] GetAzureResourceGroups(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureResourceGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureResourceGroups"), o365Settings, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        public async System.Threading.Tasks.Task<AzureResourceGroup[]> GetAzureResourceGroupsAsync(OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<AzureResourceGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureResourceGroups"), o365Settings, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Wrapping resourceGroupName with the settings gives the body two top-level properties,
        /// o365Settings and resourceGroupName. A null group name is posted as given.
        /// </summary>
        public AzureVirtualNetwork[] GetAzureVirtualNetworks(OrganizationO365Settings o365Settings, string resourceGroupName)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureVirtualNetwork[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureVirtualNetworks"), new { o365Settings, resourceGroupName }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Builds the same two-property body as GetAzureVirtualNetworks and returns Data after the
        /// same check.
        /// </summary>
        public async System.Threading.Tasks.Task<AzureVirtualNetwork[]> GetAzureVirtualNetworksAsync(OrganizationO365Settings o365Settings, string resourceGroupName)
        {
            var response = await this.SendPostRequestAsync<AzureVirtualNetwork[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureVirtualNetworks"), new { o365Settings, resourceGroupName }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns a single AzureResource instead of an array and posts the bare settings object as
        /// the body.
        /// </summary>
        public AzureResource GetAzureADDomainService(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureResource, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureADDomainService"), o365Settings, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Like GetAzureADDomainService, this sends the settings unwrapped and awaits the response.
        /// </summary>
        public async System.Threading.Tasks.Task<AzureResource> GetAzureADDomainServiceAsync(OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<AzureResource, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureADDomainService"), o365Settings, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The workspace is identified by resourceGroupName and workspaceName, which are sent with
        /// the settings as three properties. The keys come back in Data.
        /// </summary>
        public AzureOmsWorkspaceSharedKeys GetAzureOmsWorkspaceSharedKeys(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureOmsWorkspaceSharedKeys, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureOmsWorkspaceSharedKeys"), new { o365Settings, resourceGroupName, workspaceName }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        public async System.Threading.Tasks.Task<AzureOmsWorkspaceSharedKeys> GetAzureOmsWorkspaceSharedKeysAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            var response = await this.SendPostRequestAsync<AzureOmsWorkspaceSharedKeys, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureOmsWorkspaceSharedKeys"), new { o365Settings, resourceGroupName, workspaceName }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The boolean parameter on is posted under the property name "on", next to the event log
        /// name. The method returns nothing, so success shows only as the absence of an exception.
        /// </summary>
        public void SetupAzureOmsWorkspaceEventLog(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string eventLog, bool on)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetupAzureOmsWorkspaceEventLog"), new { o365Settings, resourceGroupName, workspaceName, eventLog, on }, true));
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Posts the same five-property body as SetupAzureOmsWorkspaceEventLog, including the on
        /// flag.
        /// </summary>
        public async System.Threading.Tasks.Task SetupAzureOmsWorkspaceEventLogAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string eventLog, bool on)
        {
            var response = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetupAzureOmsWorkspaceEventLog"), new { o365Settings, resourceGroupName, workspaceName, eventLog, on }, true);
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// retentionInDays, windowsEventLogNames and skuName are forwarded without range or null
        /// checks, so values such as 0 days or a null name array reach the server untouched. The
        /// workspace returned in Data is handed back.
        /// </summary>
        public AzureOMSWorkspace CreateOrUpdateAzureOMSWorkspace(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string azureLocation, int retentionInDays, string[] windowsEventLogNames, SkuNameEnum skuName)
        {
            // The body holds seven properties, one per parameter, and the result type argument
            // AzureOMSWorkspace is what response.Data is read as.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureOMSWorkspace, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureOMSWorkspace"), new { o365Settings, resourceGroupName, workspaceName, azureLocation, retentionInDays, windowsEventLogNames, skuName }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the same seven-property body as CreateOrUpdateAzureOMSWorkspace, so the two must
        /// change together.
        /// </summary>
        public async System.Threading.Tasks.Task<AzureOMSWorkspace> CreateOrUpdateAzureOMSWorkspaceAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string azureLocation, int retentionInDays, string[] windowsEventLogNames, SkuNameEnum skuName)
        {
            var response = await this.SendPostRequestAsync<AzureOMSWorkspace, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureOMSWorkspace"), new { o365Settings, resourceGroupName, workspaceName, azureLocation, retentionInDays, windowsEventLogNames, skuName }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends only the settings plus the resource group and workspace names. No result is read,
        /// just the success flag.
        /// </summary>
        public void RemoveAzureOMSWorkspace(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveAzureOMSWorkspace"), new { o365Settings, resourceGroupName, workspaceName }, true));
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Uses the same three-property body as RemoveAzureOMSWorkspace, awaited instead of run
        /// through RunSync.
        /// </summary>
        public async System.Threading.Tasks.Task RemoveAzureOMSWorkspaceAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            var response = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveAzureOMSWorkspace"), new { o365Settings, resourceGroupName, workspaceName }, true);
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Posts the settings object itself as the body and returns the workspace array from Data.
        /// </summary>
        public AzureOMSWorkspace[] GetAzureOMSWorkspaces(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureOMSWorkspace[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureOMSWorkspaces"), o365Settings, true));
            // If this check fails the exception from GetException is thrown, so the return below
            // is reached only for a successful response.
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    }
}
