using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// The members that Core.Server's MicrosoftOnlineServicesController.ThreatProtection calls: Defender for Endpoint devices,
/// recommendations and incidents, GDAP relationships, tenant SKUs and MFA policy, Entra Domain Services and
/// the Log Analytics (OMS) workspaces with their activity alerts.
/// </summary>
public partial interface IMicrosoftOnlineServices
{
    WindowsDefenderRecommendations GetWindowsDefenderRecommendations(OrganizationO365Settings o365Settings, WindowsDefenderRecommendationStatusEnum? status);
    Task<DefenderDevicePackageCollection> GetDefenderDevicePackages(OrganizationO365Settings o365Settings);
    Task<ExternalLogResult<WindowsDefenderVulnerability[]>> GetDefenderRecommendationVulnerabilities(OrganizationO365Settings o365Settings, string recomendationId);
    MicrosoftDefenderIncidentsCountModel GetMicrosoftDefenderUnresolvedIncidentsCount(OrganizationO365Settings o365Settings);
    MicrosoftDefenderIncidents GetMicrosoftDefenderIncidents(OrganizationO365Settings o365Settings, int? startWithinLastXDays);
    MicrosoftDefenderIncidents GetMicrosoftDefenderUnresolvedIncidents(OrganizationO365Settings o365Settings);
    MicrosoftDefenderIncidents GetMicrosoftDefenderResolvedIncidents(OrganizationO365Settings o365Settings);
    MicrosoftDefenderIncident GetMicrosoftDefenderIncidentById(OrganizationO365Settings o365Settings, long incidentId);
    void UpdateMicrosoftDefenderIncidentStatus(OrganizationO365Settings o365Settings, long incidentId, MicrosoftDefenderIncidentStatusEnum status);
    OrganizationBranding GetOrganizationBrandingDefault(OrganizationO365Settings o365Settings);
    TenantSkuInfoModel GetTenantSkuInfo(OrganizationO365Settings settings);

    Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationships();
    Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationships(string tenantId);
    Task<DelegatedAdminRelationship> CreateDelegatedAdminRelationship(DelegatedAdminRelationship delegatedAdminRelationship);
    Task DeleteDelegatedAdminRelationship(DelegatedAdminRelationship delegatedAdminRelationship);
    AccessAssignment[] GetAccessAssignments(string adminRelationshipId);
    AccessAssignment CreateAccessAssignment(string adminRelationshipId, AccessAssignment accessAssignment);
    Task CreateDelegatedAdminRelationshipRequest(string adminRelationshipId, AdminRelationshipRequestAction action);
    DirectoryRole[] GetDirectoryRoles();

    bool UpdateDirectoriesProperties(OrganizationO365Settings settings, DirectoriesPropertiesUpdateModel updateModel);
    SystemPreferredMfaPolicy? GetSystemPreferredMfaPolicy(OrganizationO365Settings settings);
    void UpdateSystemPreferredMfaPolicy(OrganizationO365Settings settings, SystemPreferredMfaPolicy policy);

    AzureResource GetAzureADDomainService(OrganizationO365Settings o365Settings);
    AzureLocation[] GetAzureDomainServiceLocations(OrganizationO365Settings o365Settings);
    AzureLocation[] GetAzureLocationsForResourceType(OrganizationO365Settings o365Settings, string providerNameSpace, string resourceTypeName);
    AzureResourceGroup[] GetAzureResourceGroups(OrganizationO365Settings o365Settings);
    AzureVirtualNetwork[] GetAzureVirtualNetworks(OrganizationO365Settings o365Settings, string resourceGroupName);

    AzureOMSWorkspace[] GetAzureOMSWorkspaces(OrganizationO365Settings o365Settings);
    AzureOMSWorkspace CreateOrUpdateAzureOMSWorkspace(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string azureLocation, int retentionInDays, string[] windowsEventLogNames, SkuNameEnum skuName);
    void RemoveAzureOMSWorkspace(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName);
    AzureOmsWorkspaceSharedKeys GetAzureOmsWorkspaceSharedKeys(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName);
    void SetupAzureOmsWorkspaceEventLog(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName, string eventLog, bool on);
    AzureActivityItem[] QueryAzureActivityAlerts(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName);
}
