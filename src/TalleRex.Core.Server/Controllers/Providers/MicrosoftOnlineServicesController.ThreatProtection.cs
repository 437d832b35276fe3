/*
 * Exposes a set of POST actions that each pass their arguments unchanged to the Provider member
 * and return its result, with no validation or transformation of their own. Most actions call
 * Provider directly. Those taking ExchangeOnlineCredentials first cast Provider to
 * IExchangeOnlineServer. Four of those also convert the returned sequence to an array with a
 * null-conditional ToArray. The delegated-admin relationship actions await the provider's task
 * before returning. Provider is the only state involved, and this code imposes no order on calls
 * between actions.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Enums;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices;

namespace TalleRex.Core.Server.Controllers.Providers
{
    public partial class MicrosoftOnlineServicesController : ApiControllerBase
    {
        /// <summary>
        /// The nullable status is forwarded as received, so a request without a status reaches the
        /// provider as null and the provider alone decides what that means.
        /// </summary>
        [HttpPost]
        public WindowsDefenderRecommendations GetWindowsDefenderRecommendations(OrganizationO365Settings o365Settings, WindowsDefenderRecommendationStatusEnum? status)
        {
            return Provider.GetWindowsDefenderRecommendations(o365Settings, status);
        }

        /// <summary>
        /// Not marked async, so the provider's Task is returned directly. A synchronous throw
        /// inside Provider escapes before any Task exists, while a fault inside the task surfaces
        /// only when the framework awaits it.
        /// </summary>
        [HttpPost]
        public Task<DefenderDevicePackageCollection> GetDefenderDevicePackages(OrganizationO365Settings o365Settings)
        {
            return Provider.GetDefenderDevicePackages(o365Settings);
        }

        /// <summary>
        /// The recommendation id is passed through untouched, and the ExternalLogResult wrapper
        /// from the provider is returned as is rather than being unpacked here.
        /// </summary>
        [HttpPost]
        public Task<ExternalLogResult<WindowsDefenderVulnerability[]>> GetDefenderRecommendationVulnerabilities(OrganizationO365Settings o365Settings, string reccomendationId)
        {
            return Provider.GetDefenderRecommendationVulnerabilities(o365Settings, reccomendationId);
        }
        
        /// <summary>
        /// Returns only the count model. The incidents themselves come from the separate listing
        /// actions below.
        /// </summary>
        [HttpPost]
        public MicrosoftDefenderIncidentsCountModel GetMicrosoftDefenderUnresolvedIncidentsCount(OrganizationO365Settings o365Settings)
        {
            return Provider.GetMicrosoftDefenderUnresolvedIncidentsCount(o365Settings);
        }

        /// <summary>
        /// A null startWithinLastXDays is forwarded as null; any default window is applied by the
        /// provider, not here.
        /// </summary>
        [HttpPost]
        public MicrosoftDefenderIncidents GetMicrosoftDefenderIncidents(OrganizationO365Settings o365Settings, int? startWithinLastXDays)
        {
            return Provider.GetMicrosoftDefenderIncidents(o365Settings, startWithinLastXDays);
        }
        
        /// <summary>
        /// Unresolved and resolved incidents come from two distinct provider calls rather than from
        /// one list filtered in this controller.
        /// </summary>
        [HttpPost]
        public MicrosoftDefenderIncidents GetMicrosoftDefenderUnresolvedIncidents(OrganizationO365Settings o365Settings)
        {
            return Provider.GetMicrosoftDefenderUnresolvedIncidents(o365Settings);
        }

        [HttpPost]
        public MicrosoftDefenderIncidents GetMicrosoftDefenderResolvedIncidents(OrganizationO365Settings o365Settings)
        {
            return Provider.GetMicrosoftDefenderResolvedIncidents(o365Settings);
        }
        
        /// <summary>
        /// The incident id is a long, matching the type used by the comment and status actions that
        /// follow.
        /// </summary>
        [HttpPost]
        public MicrosoftDefenderIncident GetMicrosoftDefenderIncidentById(OrganizationO365Settings o365Settings, long incidentId)
        {
            return Provider.GetMicrosoftDefenderIncidentById(o365Settings, incidentId);
        }
        
        /// <summary>
        /// Returns nothing, so a successful call yields an empty response, and any exception from
        /// the provider propagates out of the action instead.
        /// </summary>
        [HttpPost]
        public void AddMicrosoftDefenderIncidentComment(OrganizationO365Settings o365Settings, long incidentId, string comment)
        {
            Provider.AddMicrosoftDefenderIncidentComment(o365Settings, incidentId, comment);
        }
        
        /// <summary>
        /// Unlike the nullable status on GetWindowsDefenderRecommendations, this status is a
        /// non-nullable enum, so the provider always receives a concrete enum value.
        /// </summary>
        [HttpPost]
        public void UpdateMicrosoftDefenderIncidentStatus(OrganizationO365Settings o365Settings, long incidentId, MicrosoftDefenderIncidentStatusEnum status)
        {
            Provider.UpdateMicrosoftDefenderIncidentStatus(o365Settings, incidentId, status);
        }

        [HttpPost]
        public OrganizationBranding GetOrganizationBrandingDefault(OrganizationO365Settings o365Settings)
        {
            return Provider.GetOrganizationBrandingDefault(o365Settings);
        }

        [HttpPost]
        public TenantSkuInfoModel GetTenantSkuInfo(OrganizationO365Settings settings)
        {
            return Provider.GetTenantSkuInfo(settings);
        }

        /// <summary>
        /// Awaits the provider and returns its array, so an exception from the provider's task is
        /// rethrown here rather than being wrapped.
        /// </summary>
        [HttpPost]
        public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationships()
        {
            var result = await Provider.GetDelegatedAdminRelationships();

            return result;
        }
        
        /// <summary>
        /// Calls the same provider method name as the action above, but with a tenantId argument;
        /// the parameterless action invokes it without one.
        /// </summary>
        [HttpPost]
        public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationshipsForOrg(string tenantId)
        {
            var result = await Provider.GetDelegatedAdminRelationships(tenantId);

            return result;
        }

        /// <summary>
        /// The relationship returned is the provider's object, not the instance received in the
        /// request.
        /// </summary>
        [HttpPost]
        public async Task<DelegatedAdminRelationship> CreateDelegatedAdminRelationship(DelegatedAdminRelationship delegatedAdminRelationship)
        {
            var result = await Provider.CreateDelegatedAdminRelationship(delegatedAdminRelationship);

            return result;
        }

        /// <summary>
        /// Completes only after the provider's deletion task completes, so the response is not sent
        /// while deletion is still running.
        /// </summary>
        [HttpPost]
        public async Task DeleteDelegatedAdminRelationship(DelegatedAdminRelationship delegatedAdminRelationship)
        {
            await Provider.DeleteDelegatedAdminRelationship(delegatedAdminRelationship);
        }
        
        /// <summary>
        /// Synchronous, unlike the relationship actions above, even though it works on the same
        /// relationship id.
        /// </summary>
        [HttpPost]
        public AccessAssignment[] GetAccessAssignments(string adminRelationshipId)
        {
            return Provider.GetAccessAssignments(adminRelationshipId);
        }

        [HttpPost]
        public AccessAssignment CreateAccessAssignment(string adminRelationshipId, AccessAssignment accessAssignment)
        {
            return Provider.CreateAccessAssignment(adminRelationshipId, accessAssignment);
        }

        /// <summary>
        /// Takes only the relationship id and no assignment id, so which assignments are removed is
        /// decided entirely by the provider.
        /// </summary>
        [HttpPost]
        public async Task DeleteAccessAssignments(string adminRelationshipId)
        {
            await Provider.DeleteAccessAssignments(adminRelationshipId);
        }

        /// <summary>
        /// The requested action enum goes to the provider together with the relationship id, and
        /// nothing is returned to the caller.
        /// </summary>
        [HttpPost]
        public async Task CreateDelegatedAdminRelationshipRequest(string adminRelationshipId, AdminRelationshipRequestAction action)
        {
            await Provider.CreateDelegatedAdminRelationshipRequest(adminRelationshipId, action);
        }
        
        /// <summary>
        /// Takes no tenant settings, unlike most actions here, so any context for the lookup comes
        /// from Provider itself.
        /// </summary>
        [HttpPost]
        public DirectoryRole[] GetDirectoryRoles()
        {
            return Provider.GetDirectoryRoles();
        }

        /// <summary>
        /// Also takes no settings; the returned groups are whatever the provider yields without a
        /// tenant argument.
        /// </summary>
        [HttpPost]
        public OrganizationSecurityGroup[] GetPartnerSecurityGroups()
        {
            return Provider.GetPartnerSecurityGroups();
        }
        
        /// <summary>
        /// These mail-security actions take ExchangeOnlineCredentials rather than
        /// OrganizationO365Settings. Each one casts Provider to IExchangeOnlineServer, and if the
        /// runtime object does not implement that interface the cast throws InvalidCastException.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineSafeLinksPolicy[] GetSafeLinksPolicies(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetSafeLinksPolicies(credentials, identity);
        }

        /// <summary>
        /// Returns the string produced by the provider for the created policy, unchanged.
        /// </summary>
        [HttpPost]
        public string CreateSafeLinksPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy)
        {
            return ((IExchangeOnlineServer)Provider).CreateSafeLinksPolicy(credentials, policy);
        }

        /// <summary>
        /// The whole policy object is forwarded; which fields the provider applies is not decided
        /// here.
        /// </summary>
        [HttpPost]
        public void UpdateSafeLinksPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy)
        {
            ((IExchangeOnlineServer)Provider).UpdateSafeLinksPolicy(credentials, policy);
        }

        [HttpPost]
        public void RemoveSafeLinksPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            ((IExchangeOnlineServer)Provider).RemoveSafeLinksPolicy(credentials, identity);
        }

        /// <summary>
        /// Rules follow the same get, create, update and remove pattern as the policies above,
        /// keyed by identity for lookups and removals.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineSafeLinksRule[] GetSafeLinksRules(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetSafeLinksRules(credentials, identity);
        }

        [HttpPost]
        public string CreateSafeLinksRule(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule)
        {
            return ((IExchangeOnlineServer)Provider).CreateSafeLinksRule(credentials, rule);
        }

        [HttpPost]
        public void UpdateSafeLinksRule(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksRule rule)
        {
            ((IExchangeOnlineServer)Provider).UpdateSafeLinksRule(credentials, rule);
        }

        [HttpPost]
        public void RemoveSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ((IExchangeOnlineServer)Provider).RemoveSafeLinksRule(credentials, identity);
        }

        /// <summary>
        /// Enabling and disabling are separate actions keyed only by identity, so no rule body is
        /// needed to change the state.
        /// </summary>
        [HttpPost]
        public void EnableSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ((IExchangeOnlineServer)Provider).EnableSafeLinksRule(credentials, identity);
        }

        [HttpPost]
        public void DisableSafeLinksRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ((IExchangeOnlineServer)Provider).DisableSafeLinksRule(credentials, identity);
        }

        /// <summary>
        /// Goes straight to Provider without the Exchange cast, because it takes tenant settings
        /// rather than Exchange credentials.
        /// </summary>
        [HttpPost]
        public void UpdateSecurityDefaultsPolicy(OrganizationO365Settings settings, SecurityDefaultsPolicy policy)
        {
            Provider.UpdateSecurityDefaultsPolicy(settings, policy);
        }
        /// <summary>
        /// Malware filter policies use the same four-action shape as safe links policies: get by
        /// identity, create returning a string, update, and remove by identity.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMalwareFilterPolicy[] GetMalwareFilterPolicies(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetMalwareFilterPolicies(credentials, identity);
        }

        [HttpPost]
        public string CreateMalwareFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy)
        {
            return ((IExchangeOnlineServer)Provider).CreateMalwareFilterPolicy(credentials, policy);
        }

        [HttpPost]
        public void UpdateMalwareFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineMalwareFilterPolicy policy)
        {
            ((IExchangeOnlineServer)Provider).UpdateMalwareFilterPolicy(credentials, policy);
        }

        [HttpPost]
        public void RemoveMalwareFilterPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            ((IExchangeOnlineServer)Provider).RemoveMalwareFilterPolicy(credentials, identity);
        }

        /// <summary>
        /// Anti-phishing policies repeat that shape with their own policy type.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineAntiPhishPolicy[] GetAntiPhishPolicies(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetAntiPhishPolicies(credentials, identity);
        }

        [HttpPost]
        public string CreateAntiPhishPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy)
        {
            return ((IExchangeOnlineServer)Provider).CreateAntiPhishPolicy(credentials, policy);
        }

        [HttpPost]
        public void UpdateAntiPhishPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineAntiPhishPolicy policy)
        {
            ((IExchangeOnlineServer)Provider).UpdateAntiPhishPolicy(credentials, policy);
        }

        [HttpPost]
        public void RemoveAntiPhishPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            ((IExchangeOnlineServer)Provider).RemoveAntiPhishPolicy(credentials, identity);
        }

        /// <summary>
        /// Hosted content filter policies repeat that shape as well.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineHostedContentFilterPolicy[] GetHostedContentFilterPolicies(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetHostedContentFilterPolicies(credentials, identity);
        }

        [HttpPost]
        public string CreateHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineHostedContentFilterPolicy policy)
        {
            return ((IExchangeOnlineServer)Provider).CreateHostedContentFilterPolicy(credentials, policy);
        }

        [HttpPost]
        public void UpdateHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineHostedContentFilterPolicy policy)
        {
            ((IExchangeOnlineServer)Provider).UpdateHostedContentFilterPolicy(credentials, policy);
        }

        [HttpPost]
        public void RemoveHostedContentFilterPolicy(ExchangeOnlineCredentials credentials, string identity)
        {
            ((IExchangeOnlineServer)Provider).RemoveHostedContentFilterPolicy(credentials, identity);
        }

        /// <summary>
        /// The null-conditional ToArray means a null provider result returns null rather than
        /// throwing, while an empty sequence becomes an empty array. For example, a provider result
        /// holding three messages becomes a three-element array.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineQuarantineMessage[] GetQuarantineMessages(ExchangeOnlineCredentials credentials, GetQuarantineMessagesRequest request)
        {
            return ((IExchangeOnlineServer)Provider).GetQuarantineMessages(credentials, request)?.ToArray();
        }

        /// <summary>
        /// Same null-preserving array conversion as GetQuarantineMessages, applied to trace
        /// entries.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMessageTrace[] GetMessageTrace(ExchangeOnlineCredentials credentials, GetMessageTraceRequest request)
        {
            return ((IExchangeOnlineServer)Provider).GetMessageTrace(credentials, request)?.ToArray();
        }

        /// <summary>
        /// Same conversion again for the detail rows of a trace.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMessageTraceDetail[] GetMessageTraceDetail(ExchangeOnlineCredentials credentials, GetMessageTraceDetailRequest request)
        {
            return ((IExchangeOnlineServer)Provider).GetMessageTraceDetail(credentials, request)?.ToArray();
        }

        /// <summary>
        /// Search results also go through ToArray, so a caller sees a null result and an empty
        /// result differently.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineQuarantineMessage[] SearchQuarantineMessages(ExchangeOnlineCredentials credentials, SearchQuarantineMessagesRequest request)
        {
            return ((IExchangeOnlineServer)Provider).SearchQuarantineMessages(credentials, request)?.ToArray();
        }

        /// <summary>
        /// Identity and recipient address are forwarded together; the header comes back as the
        /// provider's raw string.
        /// </summary>
        [HttpPost]
        public string GetQuarantineMessageHeader(ExchangeOnlineCredentials credentials, string identity, string recipientAddress)
        {
            return ((IExchangeOnlineServer)Provider).GetQuarantineMessageHeader(credentials, identity, recipientAddress);
        }

        [HttpPost]
        public ExchangeOnlineQuarantineMessagePreview PreviewQuarantineMessage(ExchangeOnlineCredentials credentials, string identity, string recipientAddress)
        {
            return ((IExchangeOnlineServer)Provider).PreviewQuarantineMessage(credentials, identity, recipientAddress);
        }
        
        /// <summary>
        /// The boolean from the provider is returned unchanged to the caller.
        /// </summary>
        [HttpPost]
        public bool UpdateDirectoriesProperties(OrganizationO365Settings settings, DirectoriesPropertiesUpdateModel updateModel)
        {
            return Provider.UpdateDirectoriesProperties(settings, updateModel);
        }
        
        [HttpPost]
        public SystemPreferredMfaPolicy GetSystemPreferredMfaPolicy(OrganizationO365Settings settings)
        {
            return Provider.GetSystemPreferredMfaPolicy(settings);
        }
        
        [HttpPost]
        public void UpdateSystemPreferredMfaPolicy(OrganizationO365Settings settings, SystemPreferredMfaPolicy policy)
        {
            Provider.UpdateSystemPreferredMfaPolicy(settings, policy);
        }
        
        /// <summary>
        /// Ten arguments are forwarded positionally. Since nine of them are strings, swapping two
        /// in this call would still compile, so the order must match the provider's signature
        /// exactly.
        /// </summary>
        [HttpPost]
        public void CreateAzureADDomainService(OrganizationO365Settings o365Settings, string azureLocation, string managedDomain, string resourceGroupName, string virtualNetworkName, string virtualNetworkAddressSpace, string domainServiceSubnetName, string workloadSubnetName, string domainServiceSubnetAddressRange, string workloadSubnetAddressRange)
        {
            Provider.CreateAzureADDomainService(o365Settings, azureLocation, managedDomain, resourceGroupName, virtualNetworkName, virtualNetworkAddressSpace, domainServiceSubnetName, workloadSubnetName, domainServiceSubnetAddressRange, workloadSubnetAddressRange);
        }

        /// <summary>
        /// The members array and updateType are forwarded together; how members are applied for
        /// each update type is decided by the provider.
        /// </summary>
        [HttpPost]
        public void UpdateDistributionGroupMembers(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineAccount[] members, UpdateType updateType)
        {
            ((IExchangeOnlineServer)Provider).UpdateDistributionGroupMembers(credentials, identity, members, updateType);
        }
        
        /// <summary>
        /// The flag is forwarded as is, so the provider decides whether the virtual network and
        /// resource group are removed along with the service.
        /// </summary>
        [HttpPost]
        public void RemoveAzureADDomainService(OrganizationO365Settings o365Settings, bool removeVirtualNetworkAndResourceGroup)
        {
            Provider.RemoveAzureADDomainService(o365Settings, removeVirtualNetworkAndResourceGroup);
        }

        [HttpPost]
        public AzureLocation[] GetAzureDomainServiceLocations(OrganizationO365Settings o365Settings)
        {
            return Provider.GetAzureDomainServiceLocations(o365Settings);
        }

        [HttpPost]
        public AzureLocation[] GetAzureLocationsForResourceType(OrganizationO365Settings o365Settings, string providerNameSpace, string resourceTypeName)
        {
            return Provider.GetAzureLocationsForResourceType(o365Settings, providerNameSpace, resourceTypeName);
        }

        [HttpPost]
        public AzureResourceGroup[] GetAzureResourceGroups(OrganizationO365Settings o365Settings)
        {
            return Provider.GetAzureResourceGroups(o365Settings);
        }

        [HttpPost]
        public AzureVirtualNetwork[] GetAzureVirtualNetworks(OrganizationO365Settings o365Settings, string resourceGroupName)
        {
            return Provider.GetAzureVirtualNetworks(o365Settings, resourceGroupName);
        }

        [HttpPost]
        public AzureResource GetAzureADDomainService(OrganizationO365Settings o365Settings)
        {
            return Provider.GetAzureADDomainService(o365Settings);
        }

        /// <summary>
        /// Returns the provider's keys object directly to the caller.
        /// </summary>
        [HttpPost]
        public AzureOmsWorkspaceSharedKeys GetAzureOmsWorkspaceSharedKeys(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            return Provider.GetAzureOmsWorkspaceSharedKeys(o365Settings, resourceGroupName, workspaceName);
        }

        /// <summary>
        /// The on flag is passed through with the event log name, so a single action serves both
        /// enabling and disabling.
        /// </summary>
        [HttpPost]
        public void SetupAzureOmsWorkspaceEventLog(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string eventLog, bool on)
        {
            Provider.SetupAzureOmsWorkspaceEventLog(o365Settings, resourceGroupName, workspaceName, eventLog, on);
        }

        /// <summary>
        /// retentionInDays and the event log names reach the provider without any range or null
        /// checks here, and the workspace returned is the provider's result.
        /// </summary>
        [HttpPost]
        public AzureOMSWorkspace CreateOrUpdateAzureOMSWorkspace(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string azureLocation, int retentionInDays, string[] windowsEventLogNames, SkuNameEnum skuName)
        {
            return Provider.CreateOrUpdateAzureOMSWorkspace(o365Settings, resourceGroupName, workspaceName, azureLocation, retentionInDays, windowsEventLogNames, skuName);
        }

        [HttpPost]
        public void RemoveAzureOMSWorkspace(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            Provider.RemoveAzureOMSWorkspace(o365Settings, resourceGroupName, workspaceName);
        }

        [HttpPost]
        public AzureOMSWorkspace[] GetAzureOMSWorkspaces(OrganizationO365Settings o365Settings)
        {
            return Provider.GetAzureOMSWorkspaces(o365Settings);
        }

        /// <summary>
        /// Queries by resource group and workspace name and returns the provider's array unchanged.
        /// </summary>
        [HttpPost]
        public AzureActivityItem[] QueryAzureActivityAlerts(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            return Provider.QueryAzureActivityAlerts(o365Settings, resourceGroupName, workspaceName);
        }

        /// <summary>
        /// Nothing is returned, and any check for existing role assignments happens inside the
        /// provider.
        /// </summary>
        [HttpPost]
        public void AssignRequiredAzureSubscriptionsRolesIfNotExists(OrganizationO365Settings o365Settings)
        {
            Provider.AssignRequiredAzureSubscriptionsRolesIfNotExists(o365Settings);
        }
        
        /// <summary>
        /// subscriptionId defaults to null, so a request that omits it passes null to the provider.
        /// </summary>
        [HttpPost]
        public void AssignAzureRoleToUser(OrganizationO365Settings o365Settings, string userPrincipalName, string objectId, string roleName, string subscriptionId = null)
        {
            Provider.AssignAzureRoleToUser(o365Settings, userPrincipalName, objectId, roleName, subscriptionId);
        }
    }
}
