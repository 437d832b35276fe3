using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System;
using Microsoft.Extensions.Options;
using RiskStatusFilter = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter;
using RiskyUser = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Models;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esMicrosoftOnlineServices: holds the services that esMicrosoftOnlineServices hands it (in its order)
    /// and passes each call on to the service that does the work, with the arguments as given.
    /// </summary>
    public class esMicrosoftOnlineServicesController
    {
        private readonly IOptions<AppSettings> _options;
        private readonly IMicrosoftOnlineServicesController _microsoftOnlineServicesController;
        private readonly IAzureSubscriptionsController _azureSubscriptionsController;
        private readonly IOffice365LicensesController _office365LicensesController;
        private readonly IAzureAlertsController _azureAlertsController;
        private readonly IAzureChartsController _azureChartsController;
        private readonly IGuestUsersController _guestUsersController;
        private readonly IMicrosoftCloudAgreementController _microsoftCloudAgreementController;
        private readonly IOffice365SyncController _office365SyncController;
        private readonly ITeamsController _teamsController;
        private readonly IAzureInformationProtectionController _azureInformationProtectionController;
        private readonly IMicrosoftProductsController _microsoftProductsController;
        private readonly IEntraAuthenticationController _entraAuthenticationController;
        private readonly IAzurePlanSubscriptionsController _azurePlanSubscriptionsController;
        private readonly IAzureApplicationsController _azureApplicationsController;
        private readonly IAzureAppConsentApprovalController _azureAppConsentApprovalController;
        private readonly IVerifiedIdService _verifiedIdService;
        private readonly SecurityContext _securityContext;
        private readonly IOffice365DomainsController _office365DomainsController;

        public esMicrosoftOnlineServicesController(IOptions<AppSettings> options, IMicrosoftOnlineServicesController microsoftOnlineServicesController, IAzureSubscriptionsController azureSubscriptionsController, IOffice365LicensesController office365LicensesController, IAzureAlertsController azureAlertsController, IAzureChartsController azureChartsController, IGuestUsersController guestUsersController, IMicrosoftCloudAgreementController microsoftCloudAgreementController, IOffice365SyncController office365SyncController, ITeamsController teamsController, IAzureInformationProtectionController azureInformationProtectionController, IMicrosoftProductsController microsoftProductsController, IEntraAuthenticationController entraAuthenticationController, IAzurePlanSubscriptionsController azurePlanSubscriptionsController, IAzureApplicationsController azureApplicationsController, IAzureAppConsentApprovalController azureAppConsentApprovalController, IVerifiedIdService verifiedIdService, SecurityContext securityContext, IOffice365DomainsController office365DomainsController)
        {
            _options = options;
            _microsoftOnlineServicesController = microsoftOnlineServicesController;
            _azureSubscriptionsController = azureSubscriptionsController;
            _office365LicensesController = office365LicensesController;
            _azureAlertsController = azureAlertsController;
            _azureChartsController = azureChartsController;
            _guestUsersController = guestUsersController;
            _microsoftCloudAgreementController = microsoftCloudAgreementController;
            _office365SyncController = office365SyncController;
            _teamsController = teamsController;
            _azureInformationProtectionController = azureInformationProtectionController;
            _microsoftProductsController = microsoftProductsController;
            _entraAuthenticationController = entraAuthenticationController;
            _azurePlanSubscriptionsController = azurePlanSubscriptionsController;
            _azureApplicationsController = azureApplicationsController;
            _azureAppConsentApprovalController = azureAppConsentApprovalController;
            _verifiedIdService = verifiedIdService;
            _securityContext = securityContext;
            _office365DomainsController = office365DomainsController;
        }

        public AzureResource GetAzureADDomainService(int itemId)
        {
            return _microsoftOnlineServicesController.GetAzureADDomainService(itemId);
        }

        public ResultObject RemoveAzureADDomainService(int itemId, bool removeVirtualNetwotkAndResourceGroup)
        {
            return _microsoftOnlineServicesController.RemoveAzureADDomainService(itemId, removeVirtualNetwotkAndResourceGroup);
        }

        public AzureLocation[] GetAzureDomainServiceLocations(int itemId)
        {
            return _microsoftOnlineServicesController.GetAzureDomainServiceLocations(itemId);
        }

        public AzureLocation[] GetAzureLocations(int itemId, string providerNameSpace, string resourceTypeName)
        {
            return _microsoftOnlineServicesController.GetAzureLocations(itemId, providerNameSpace, resourceTypeName);
        }

        public AzureResourceGroup[] GetAzureResourceGroups(int itemId)
        {
            return _microsoftOnlineServicesController.GetAzureResourceGroups(itemId);
        }

        public AzureVirtualNetwork[] GetAzureVirtualNetworks(int itemId, string resourceGroupName)
        {
            return _microsoftOnlineServicesController.GetAzureVirtualNetworks(itemId, resourceGroupName);
        }

        public int RunAzureADDomainServiceCreateTask(int itemId, string azureLocation, string managedDomain, string resourceGroupName, string virtualNetworkName, string virtualNetworkAddressSpace, string domainServiceSubnetName, string domainServiceSubnetAddressRange, string workloadSubnetAddressRange)
        {
            return _microsoftOnlineServicesController.RunAzureADDomainServiceCreateTask(itemId, azureLocation, managedDomain, resourceGroupName, virtualNetworkName, virtualNetworkAddressSpace, domainServiceSubnetName, domainServiceSubnetAddressRange, workloadSubnetAddressRange);
        }

        public int RunAzureADDomainServiceRemoveTask(int itemId, string managedDomain, bool removeVirtualNetwotkAndResourceGroup)
        {
            return _microsoftOnlineServicesController.RunAzureADDomainServiceRemoveTask(itemId, managedDomain, removeVirtualNetwotkAndResourceGroup);
        }

        public DelegatedAdminRelationship[] GetDelegatedAdminRelationships(bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
        {
            return _microsoftOnlineServicesController.GetDelegatedAdminRelationships(onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive);
        }

        public DelegatedAdminRelationship[] GetDelegatedAdminRelationshipsForOrgExt(int itemId, bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
        {
            return _microsoftOnlineServicesController.GetDelegatedAdminRelationshipsForOrgExt(itemId, onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive);
        }

        public DelegatedAdminRelationship[] GetDelegatedAdminRelationshipsForOrg(int itemId)
        {
            return _microsoftOnlineServicesController.GetDelegatedAdminRelationshipsForOrg(itemId);
        }

        public DelegatedAdminRelationship CreateDelegatedAdminRelationship(int itemId, string policyName)
        {
            return _microsoftOnlineServicesController.CreateDelegatedAdminRelationship(itemId, policyName);
        }

        public void CreateAdminRelationshipAccessAssignments(int itemId, DelegatedAdminRelationship relationship)
        {
            _microsoftOnlineServicesController.CreateAdminRelationshipAccessAssignments(itemId, relationship);
        }

        public void CreateAdminRelationshipTerminateRequest(string relationshipId)
        {
            _microsoftOnlineServicesController.CreateAdminRelationshipTerminateRequest(relationshipId);
        }

        public void CreateAdminRelationshipApprovalRequest(string relationshipId)
        {
            _microsoftOnlineServicesController.CreateAdminRelationshipApprovalRequest(relationshipId);
        }

        public void DeleteDelegatedAdminRelationship(int itemId, DelegatedAdminRelationship delegatedAdminRelationship)
        {
            _microsoftOnlineServicesController.DeleteDelegatedAdminRelationship(itemId, delegatedAdminRelationship);
        }

        public void DeleteAccessAssignments(int itemId, string adminRelationshipId)
        {
            _microsoftOnlineServicesController.DeleteAccessAssignments(itemId, adminRelationshipId);
        }

        public DirectoryRole[] GetDirectoryRoles()
        {
            return _microsoftOnlineServicesController.GetDirectoryRoles();
        }

        public AccessAssignment[] GetAccessAssignments(string adminRelationshipId)
        {
            return _microsoftOnlineServicesController.GetAccessAssignments(adminRelationshipId);
        }

        public void SendAdminRelationshipInvitation(int itemId, string adminRelationshipId)
        {
            _microsoftOnlineServicesController.SendAdminRelationshipInvitation(itemId, adminRelationshipId);
        }

        public void SendAdminRelationshipInvitationExtra(int itemId, string adminRelationshipId, Uri basePortalUrl, int passwordId)
        {
            _microsoftOnlineServicesController.SendAdminRelationshipInvitationExtra(itemId, adminRelationshipId, basePortalUrl, passwordId);
        }

        public bool PolicyMatchRelationshipExists(int itemId)
        {
            return _microsoftOnlineServicesController.PolicyMatchRelationshipExists(itemId);
        }

        public bool CheckPolicyMatchForAdminRelationship(DelegatedAdminRelationship relationship)
        {
            return _microsoftOnlineServicesController.CheckPolicyMatchForAdminRelationship(relationship);
        }

        public bool RelationshipWithPolicyMatchRolesExists(int itemId)
        {
            return _microsoftOnlineServicesController.RelationshipWithPolicyMatchRolesExists(itemId);
        }

        public bool CheckPolicyMatchForAdminRelationshipAccessAssignments(DelegatedAdminRelationship relationship)
        {
            return _microsoftOnlineServicesController.CheckPolicyMatchForAdminRelationshipAccessAssignments(relationship);
        }

        public string[] GetGdapPolicyNames()
        {
            return _microsoftOnlineServicesController.GetGdapPolicyNames();
        }

        public bool HasAipRefreshToken()
        {
            return _azureInformationProtectionController.HasAipRefreshToken();
        }

        public void SaveAipRefreshToken(string accountName, string refreshToken)
        {
            _azureInformationProtectionController.SaveAipRefreshToken(accountName, refreshToken);
        }

        public bool CheckAipRefreshToken()
        {
            return _azureInformationProtectionController.CheckAipRefreshToken();
        }

        public void SaveAipClientSecret(string secret, string clientId)
        {
            _azureInformationProtectionController.SaveAipClientSecret(secret, clientId);
        }

        public bool HasAipClientSecret()
        {
            return _azureInformationProtectionController.HasAipClientSecret();
        }

        public Task<bool> CompleteAipAuthorization(string authorizationCode, string redirectUri)
        {
            return _azureInformationProtectionController.CompleteAipAuthorization(authorizationCode, redirectUri);
        }

        public AipLabel[] GetSensitivityLabels(int userId)
        {
            return _azureInformationProtectionController.GetSensitivityLabels(userId);
        }

        public Task<PagedData<AzureAppConsentApprovalRequestInfo>> GetPendingConsentApprovalsPaged(int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
        {
            return _azureAppConsentApprovalController.GetPendingConsentApprovalsPaged(pageSize, pageIndex, searchColumn, searchInput, orderBy);
        }

        public Task<AzureAppConsentApprovalRequestInfo> GetConsentApproval(int id)
        {
            return _azureAppConsentApprovalController.GetConsentApproval(id);
        }

        public bool CanApproveConsent(int requestId, int userId)
        {
            return _azureAppConsentApprovalController.CanApproveConsent(requestId, userId);
        }

        public void ApproveConsent(int requestId, int decidingUserId, string comment)
        {
            _azureAppConsentApprovalController.ApproveConsent(requestId, decidingUserId, comment);
        }

        public void DenyConsent(int requestId, int decidingUserId, string comment)
        {
            _azureAppConsentApprovalController.DenyConsent(requestId, decidingUserId, comment);
        }

        public Task<PagedData<AzureApplicationGroupInfo>> GetApplicationGroupsPaged(int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
        {
            return _azureApplicationsController.GetApplicationGroupsPaged(pageSize, pageIndex, searchColumn, searchInput, orderBy);
        }

        public Task<AzureApplicationGroupInfo> GetApplicationGroup(int id)
        {
            return _azureApplicationsController.GetApplicationGroup(id);
        }

        public Task<int> CreateApplicationGroup(AzureApplicationGroupInfo info, int[] applicationIds)
        {
            return _azureApplicationsController.CreateApplicationGroup(info, applicationIds);
        }

        public Task UpdateApplicationGroup(AzureApplicationGroupInfo info, int[] applicationIds)
        {
            return _azureApplicationsController.UpdateApplicationGroup(info, applicationIds);
        }

        public Task DeleteApplicationGroup(int id)
        {
            return _azureApplicationsController.DeleteApplicationGroup(id);
        }

        public Task<PagedData<AzureApplicationCatalogInfo>> GetApplicationCatalogPaged(int? excludeGroupId, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy, string filter, int[] excludeApplicationIds)
        {
            return _azureApplicationsController.GetApplicationCatalogPaged(excludeGroupId, pageSize, pageIndex, searchColumn, searchInput, orderBy, filter, excludeApplicationIds);
        }

        public Task SetApplicationRiskLevel(int applicationId, int riskLevel)
        {
            return _azureApplicationsController.SetApplicationRiskLevel(applicationId, riskLevel);
        }

        public Task<AzureApplicationCustomerInfo[]> GetApplicationCustomers(int applicationId)
        {
            return _azureApplicationsController.GetApplicationCustomers(applicationId);
        }

        public Task<AzureApplicationGroupInfo[]> GetAllApplicationGroups()
        {
            return _azureApplicationsController.GetAllApplicationGroups();
        }

        public Task SetApplicationGroups(int applicationId, int[] groupIds)
        {
            return _azureApplicationsController.SetApplicationGroups(applicationId, groupIds);
        }

        public Task<PagedData<AzureApplicationTenantLinkInfo>> GetOrganizationApplicationsPaged(int orgItemId, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
        {
            return _azureApplicationsController.GetOrganizationApplicationsPaged(orgItemId, pageSize, pageIndex, searchColumn, searchInput, orderBy);
        }

        public Task SetApplicationLinkStatus(int linkId, int status)
        {
            return _azureApplicationsController.SetApplicationLinkStatus(linkId, status);
        }

        public Task SetApplicationLinkJustification(int linkId, string justification)
        {
            return _azureApplicationsController.SetApplicationLinkJustification(linkId, justification);
        }

        public Task<AzureAppDashboardInfo> GetAppDashboard()
        {
            return _azureApplicationsController.GetAppDashboard();
        }

        public byte[] GetAzureAppsReportFile()
        {
            return _azureApplicationsController.GetAzureAppsReportFile();
        }

        public byte[] GetOrganizationAzureAppsReportFile(int orgItemId)
        {
            return _azureApplicationsController.GetOrganizationAzureAppsReportFile(orgItemId);
        }

        public List<AlertTemplate> GetAzureAlertTemplates(int userId)
        {
            return _azureAlertsController.GetAzureAlertTemplates(userId);
        }

        public AlertTemplate GetAzureAlertTemplate(int id)
        {
            return _azureAlertsController.GetAzureAlertTemplate(id);
        }

        public void DeleteAzureAlertTemplate(int userId, int id)
        {
            _azureAlertsController.DeleteAzureAlertTemplate(userId, id);
        }

        public AlertTemplate GetAzureAlertTemplateByName(int userId, string name)
        {
            return _azureAlertsController.GetAzureAlertTemplateByName(userId, name);
        }

        public ActivityLogAlertTemplate GetAzureActivityLogAlertTemplate(int id)
        {
            return _azureAlertsController.GetAzureActivityLogAlertTemplate(id);
        }

        public MetricAlertTemplate GetAzureMetricAlertTemplate(int id)
        {
            return _azureAlertsController.GetAzureMetricAlertTemplate(id);
        }

        public LogAlertActionTemplate GetAzureLogAlertActionTemplate(int id)
        {
            return _azureAlertsController.GetAzureLogAlertActionTemplate(id);
        }

        public AzureAlertTemplatesPaged GetAzureAlertTemplatesPaged(int userId, int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _azureAlertsController.GetAzureAlertTemplatesPaged(userId, itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public PublishingResult CheckPublishingOfAzureAlertTemplate(int userId, int itemId, int templateId, bool onlyActiveUsers)
        {
            return _azureAlertsController.CheckPublishingOfAzureAlertTemplate(userId, itemId, templateId, onlyActiveUsers);
        }

        public string[] GetAllAzureResourcesTypesOfTenants(int userId, int itemId)
        {
            return _azureAlertsController.GetAllAzureResourcesTypesOfTenants(userId, itemId);
        }

        public string[] GetAzureTenants(int userId)
        {
            return _azureAlertsController.GetAzureTenants(userId);
        }

        public AlertTemplate AddOrUpdateAzureActivityLogAlertTemplate(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string resourceType, string name, string description, string emailAddresses, string savedSearchQuery, string savedSearchId, string category, string operationName, string eventLevel, string status, string caller)
        {
            return _azureAlertsController.AddOrUpdateAzureActivityLogAlertTemplate(userId, templateId, enable, disablingAlertOnCustomerLevel, resourceType, name, description, emailAddresses, savedSearchQuery, savedSearchId, category, operationName, eventLevel, status, caller);
        }

        public AlertTemplate AddOrUpdateAzureMetricAlertTemplate(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string resourceType, string name, string description, string emailAddresses, string searchQuery, string savedSearchId, int severity, string evaluationFrequency, string windowSize, MetricCriteriaObject[] metricCriterias)
        {
            return _azureAlertsController.AddOrUpdateAzureMetricAlertTemplate(userId, templateId, enable, disablingAlertOnCustomerLevel, resourceType, name, description, emailAddresses, searchQuery, savedSearchId, severity, evaluationFrequency, windowSize, metricCriterias);
        }

        public void CreateOrUpdateAzureAlertRules(int itemId, string resourceGroup, string locationForNewResourceGroup, int alertTemplateId)
        {
            _azureAlertsController.CreateOrUpdateAzureAlertRules(itemId, resourceGroup, locationForNewResourceGroup, alertTemplateId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.ActivityLogOperation[] GetAzureActivityLogOperations(int userId, string resourceType)
        {
            return _azureAlertsController.GetAzureActivityLogOperations(userId, resourceType);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricDefinition[] GetAzureMetricDefinitions(int userId, int itemId, string resourceType)
        {
            return _azureAlertsController.GetAzureMetricDefinitions(userId, itemId, resourceType);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.SavedSearch[] GetAzureSavedSearches(int userId)
        {
            return _azureAlertsController.GetAzureSavedSearches(userId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SyncAlertRulesFromAzure(int itemId)
        {
            return _azureAlertsController.SyncAlertRulesFromAzure(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertTemplate AddOrUpdateAzureLogAlertActionTemplate(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string name, string description, string emailAddresses, string savedSearchQuery, string savedSearchId, string thresholdOperator, decimal thresholdValue, string customEmailSubject, string severity, int scheduleInterval, int scheduleQueryTimeSpan, string timeAggregation, string metricMeasureColumn, int numberOfEvaluationPeriods, int minFailingPeriodsToAlert)
        {
            return _azureAlertsController.AddOrUpdateAzureLogAlertActionTemplate(userId, templateId, enable, disablingAlertOnCustomerLevel, name, description, emailAddresses, savedSearchQuery, savedSearchId, thresholdOperator, thresholdValue, customEmailSubject, severity, scheduleInterval, scheduleQueryTimeSpan, timeAggregation, metricMeasureColumn, numberOfEvaluationPeriods, minFailingPeriodsToAlert);
        }

        public List<TalleRex.EnterpriseServer.Base.Users.UserInfo> GetAzureBackupUsers()
        {
            return _microsoftOnlineServicesController.GetAzureBackupUsers();
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEvent[] GetBackupReportEvents(TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportViewType viewType, int? userId, System.DateTime start, System.DateTime end)
        {
            return _microsoftOnlineServicesController.GetBackupReportEvents(viewType, userId, start, end);
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEvent[] GetScopedBackupReportEvents(TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportViewType viewType, int? userId, System.DateTime start, System.DateTime end, int? excludeType)
        {
            return _microsoftOnlineServicesController.GetScopedBackupReportEvents(viewType, userId, start, end, excludeType);
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings GetBackupNotificationSettings(int userId)
        {
            return _microsoftOnlineServicesController.GetBackupNotificationSettings(userId);
        }

        public System.Data.DataTable GetAzureBackupMetrics(int? userId)
        {
            return _microsoftOnlineServicesController.GetAzureBackupMetrics(userId);
        }

        public void SetBackupNotificationSettings(int userId, TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings settings)
        {
            _microsoftOnlineServicesController.SetBackupNotificationSettings(userId, settings);
        }

        public System.Data.DataTable GetBackupReportObjectsByDate(int? userId, System.DateTime date, int? result, int? category, TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportMetric metric)
        {
            return _microsoftOnlineServicesController.GetBackupReportObjectsByDate(userId, date, result, category, metric);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureProtectedItem GetAzureBackupProtectedItem(int id)
        {
            return _microsoftOnlineServicesController.GetAzureBackupProtectedItem(id);
        }

        public System.Data.DataTable GetAzureBackupMetricDetails(int? itemId, TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportMetric metric)
        {
            return _microsoftOnlineServicesController.GetAzureBackupMetricDetails(itemId, metric);
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportPolicy GetBackupReportPolicyByDate(int? userId, System.DateTime date)
        {
            return _microsoftOnlineServicesController.GetBackupReportPolicyByDate(userId, date);
        }

        public System.DateTime? GetLatestAzureBackupReportDate(int? userId)
        {
            return _microsoftOnlineServicesController.GetLatestAzureBackupReportDate(userId);
        }

        public System.Data.DataTable GetBackupReportObjectCopies(int deviceId, int objectId, int? result)
        {
            return _microsoftOnlineServicesController.GetBackupReportObjectCopies(deviceId, objectId, result);
        }

        public System.Data.DataTable GetObjectHistory(int deviceId, System.Guid objectId, System.DateTime date)
        {
            return _microsoftOnlineServicesController.GetObjectHistory(deviceId, objectId, date);
        }

        public System.Data.DataTable GetObjectBriefHistory(int deviceId, System.Guid objectId, System.DateTime date)
        {
            return _microsoftOnlineServicesController.GetObjectBriefHistory(deviceId, objectId, date);
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupJob GetBackupJob(int deviceId, System.Guid id)
        {
            return _microsoftOnlineServicesController.GetBackupJob(deviceId, id);
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupJobSession GetBackupJobSession(int deviceId, System.Guid id)
        {
            return _microsoftOnlineServicesController.GetBackupJobSession(deviceId, id);
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupStorage GetBackupStorage(int deviceId, System.Guid sessionId)
        {
            return _microsoftOnlineServicesController.GetBackupStorage(deviceId, sessionId);
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupRestorePointWithObject[] GetBackupRestorePoints(int deviceId, System.Guid storageId, System.DateTime date)
        {
            return _microsoftOnlineServicesController.GetBackupRestorePoints(deviceId, storageId, date);
        }

        public TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectHistoryItem GetLastBackupReportObjectHistoryItem(int deviceId, System.Guid objectId, System.DateTime? date)
        {
            return _microsoftOnlineServicesController.GetLastBackupReportObjectHistoryItem(deviceId, objectId, date);
        }

        public void SetLastBackupReportObjectHistoryItem(int deviceId, System.Guid objectId, TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectHistoryItem item)
        {
            _microsoftOnlineServicesController.SetLastBackupReportObjectHistoryItem(deviceId, objectId, item);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus GetM365BackupServiceAppStatus(int itemId)
        {
            return _microsoftOnlineServicesController.GetM365BackupServiceAppStatus(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus RegisterAndActivateM365BackupServiceApp(int itemId, string authCode, string redirectUri, bool confirmTakeover)
        {
            return _microsoftOnlineServicesController.RegisterAndActivateM365BackupServiceApp(itemId, authCode, redirectUri, confirmTakeover);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus CancelM365BackupServiceAppTakeover(int itemId, string authCode, string redirectUri, string serviceAppId)
        {
            return _microsoftOnlineServicesController.CancelM365BackupServiceAppTakeover(itemId, authCode, redirectUri, serviceAppId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus RemoveM365BackupServiceApp(int itemId, string serviceAppId, bool confirmRemoval)
        {
            return _microsoftOnlineServicesController.RemoveM365BackupServiceApp(itemId, serviceAppId, confirmRemoval);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureBackupsProtectedItemsSettings GetBackupProtectedItemsSettings(int itemId, string azureId)
        {
            return _microsoftOnlineServicesController.GetBackupProtectedItemsSettings(itemId, azureId);
        }

        public void UpdateBackupProtectedItemsSettings(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureBackupsProtectedItemsSettings settings)
        {
            _microsoftOnlineServicesController.UpdateBackupProtectedItemsSettings(settings);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.MetersPaged GetAzureRateCadrMetersPaged(string filterColumn, string filterValue, string filterAdditionalExpression, int maximumRows, int startRowIndex, string sortColumn)
        {
            return _azureSubscriptionsController.GetAzureRateCadrMetersPaged(filterColumn, filterValue, filterAdditionalExpression, maximumRows, startRowIndex, sortColumn);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.Rate[] GetAzureRateCardMeteRates(long meterId)
        {
            return _azureSubscriptionsController.GetAzureRateCardMeteRates(meterId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.RateCard[] GetAzureRateCards()
        {
            return _azureSubscriptionsController.GetAzureRateCards();
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.AzureProductUpgradesEligibility CheckAzureProductUpgradeEligibility(int itemId)
        {
            return _azureSubscriptionsController.CheckAzureProductUpgradeEligibility(itemId);
        }

        public TalleRex.EnterpriseServer.Base.Azure.BurnRateData GetAzureBurnRateData(int organizationItemId, int billingYear, int billingMonth, int currentDay, bool isSystemLevelMode, string[] resourceGroups, string[] subscriptions)
        {
            return _azureChartsController.GetAzureBurnRateData(organizationItemId, billingYear, billingMonth, currentDay, isSystemLevelMode, resourceGroups, subscriptions);
        }

        public TalleRex.EnterpriseServer.Base.ResourcesChart.AzureResourcesDataChart GetAzureCostByResourcesData(int organizationItemId, int billingYear, int billingMonth, int currentDay, string resourceCategory, string resourceGroup, bool isSystemLevelMode, string[] resourceGroups, string[] subscriptions)
        {
            return _azureChartsController.GetAzureCostByResourcesData(organizationItemId, billingYear, billingMonth, currentDay, resourceCategory, resourceGroup, isSystemLevelMode, resourceGroups, subscriptions);
        }

        public void SetMinAzureBillingDate(int packageId, System.DateTime minAzureBillingDate)
        {
            _azureChartsController.SetMinAzureBillingDate(packageId, minAzureBillingDate);
        }

        public void GenerateConsumptionReportFile(int itemId, int packageId, string directory, string file, int billingYear, int billingMonth, bool isAdminFormat)
        {
            _azureChartsController.GenerateConsumptionReportFile(itemId, packageId, directory, file, billingYear, billingMonth, isAdminFormat);
        }

        public byte[] GenerateConsumptionReportData(int itemId, int packageId, int billingYear, int billingMonth, bool isAdminFormat)
        {
            return _azureChartsController.GenerateConsumptionReportData(itemId, packageId, billingYear, billingMonth, isAdminFormat);
        }

        public byte[] GenerateAggregatedConsumptionReportData(int itemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo)
        {
            return _azureChartsController.GenerateAggregatedConsumptionReportData(itemId, billingYearFrom, billingMonthFrom, billingYearTo, billingMonthTo);
        }

        public int RunGenerateAggregatedConsumptionReportDataTask(int itemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo, TalleRex.EnterpriseServer.Base.Users.UserInfo userForNotification)
        {
            return _azureChartsController.RunGenerateAggregatedConsumptionReportDataTask(itemId, billingYearFrom, billingMonthFrom, billingYearTo, billingMonthTo, userForNotification);
        }

        public TalleRex.EnterpriseServer.Base.Azure.PerDayStackData GetAzurePerDayPerOrganizationData(int billingYear, int billingMonth, int currentDay)
        {
            return _azureChartsController.GetAzurePerDayPerOrganizationData(billingYear, billingMonth, currentDay);
        }

        public TalleRex.EnterpriseServer.Base.Azure.PerDayStackData GetAzurePerDayPerResourceData(int organizationItemId, int billingYear, int billingMonth, int currentDay, bool isAdminReport, string[] resourceGroups, string[] subscriptions)
        {
            return _azureChartsController.GetAzurePerDayPerResourceData(organizationItemId, billingYear, billingMonth, currentDay, isAdminReport, resourceGroups, subscriptions);
        }

        public TalleRex.EnterpriseServer.Base.Azure.ConsumedReport GetAzureConsumedReport(int billingYear, int billingMonth, int organizationItemId)
        {
            return _azureChartsController.GetAzureConsumedReport(billingYear, billingMonth, organizationItemId);
        }

        public System.DateTime? GetAzureUtilizationRecordsLastTime(int itemId)
        {
            return _azureChartsController.GetAzureUtilizationRecordsLastTime(itemId);
        }

        public void AssignRequiredRolesIfNotExists(int itemId)
        {
            _azureSubscriptionsController.AssignRequiredRolesIfNotExists(itemId);
        }

        public void AssignAzureRoleToUser(int itemId, string userPrincipalName, string objectId, string roleName, string subscriptionId)
        {
            _azureSubscriptionsController.AssignAzureRoleToUser(itemId, userPrincipalName, objectId, roleName, subscriptionId);
        }

        public void DeleteAzureRoleFromUser(int itemId, string userPrincipalName, string objectId, string roleName, string subscriptionId)
        {
            _azureSubscriptionsController.DeleteAzureRoleFromUser(itemId, userPrincipalName, objectId, roleName, subscriptionId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureRoleDefinition[] GetAzureRoleDefinitions(int itemId, string subscriptionId)
        {
            return _azureSubscriptionsController.GetAzureRoleDefinitions(itemId, subscriptionId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureUserRoleAssignment[] GetAzureUserRoleAssignments(int itemId, string subscriptionId)
        {
            return _azureSubscriptionsController.GetAzureUserRoleAssignments(itemId, subscriptionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SyncAzureCustomerBudget(int itemId)
        {
            return _azureSubscriptionsController.SyncAzureCustomerBudget(itemId);
        }

        public int RunAzureTransitionToAzurePlanTask(int itemId)
        {
            return _azurePlanSubscriptionsController.RunAzureTransitionToAzurePlanTask(itemId);
        }

        public TalleRex.EnterpriseServer.Base.Azure.CloudSolutionPartnerType GetCloudSolutionPartnerType(int userId)
        {
            return _azureSubscriptionsController.GetCloudSolutionPartnerType(userId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[] GetExistingAzureSubscriptions(int itemId)
        {
            return _azureSubscriptionsController.GetExistingAzureSubscriptions(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddOrAttachAzureSubscription(int itemId, string azureOfferId, int userId, string subscriptionId)
        {
            return _azureSubscriptionsController.AddOrAttachAzureSubscription(itemId, azureOfferId, userId, subscriptionId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject OrderNewAzurePlan(int itemId, int userId)
        {
            return _azurePlanSubscriptionsController.OrderNewAzurePlan(itemId, userId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription GetCustomerAzureSubscription(int itemId)
        {
            return _azureSubscriptionsController.GetCustomerAzureSubscription(itemId);
        }

        public PartnerSubscription[] GetCustomerAzurePlanSubscriptionsById(int itemId, string azurePlanSubscriptionId)
        {
            return _azurePlanSubscriptionsController.GetCustomerAzurePlanSubscriptionsById(itemId, azurePlanSubscriptionId);
        }

        public void UpdateAzureSubscriptionFriendlyName(int itemId, string newFriendlyName)
        {
            _azureSubscriptionsController.UpdateAzureSubscriptionFriendlyName(itemId, newFriendlyName);
        }

        public int RunChangeAzureSubscriptionFriendlyNameTask(int itemId, string friendlyName)
        {
            return _azureSubscriptionsController.RunChangeAzureSubscriptionFriendlyNameTask(itemId, friendlyName);
        }

        public AzureSubscriptionModel[] GetAzureSubsciptions(int orgItemId)
        {
            return _azureSubscriptionsController.GetAzureSubsciptions(orgItemId);
        }

        public List<AadConditionalAccessPolicy> GetAllConditionalAccessPolicies(int itemId)
        {
            return _microsoftOnlineServicesController.GetAllConditionalAccessPolicies(itemId);
        }

        public DeviceRegistrationServicePolicy GetADDDeviceRegistrationServicePolicy(int itemId)
        {
            return _microsoftOnlineServicesController.GetADDDeviceRegistrationServicePolicy(itemId);
        }

        public string GetO365UserAzureObjectId(int itemId, string userPrincipalName)
        {
            return _microsoftOnlineServicesController.GetO365UserAzureObjectId(itemId, userPrincipalName);
        }

        public void ExcludeUserFromConditionalAccessPolicy(int itemId, string policyId, string userObjectId)
        {
            _microsoftOnlineServicesController.ExcludeUserFromConditionalAccessPolicy(itemId, policyId, userObjectId);
        }

        public void SetDeviceRegistrationQuota(int itemId, int quota)
        {
            _microsoftOnlineServicesController.SetDeviceRegistrationQuota(itemId, quota);
        }

        public bool IsServicePrincipalConsented(int itemId, string appId)
        {
            return _microsoftOnlineServicesController.IsServicePrincipalConsented(itemId, appId);
        }

        public void ProvisionWcdBulkEnrollmentConsent(int itemId)
        {
            _microsoftOnlineServicesController.ProvisionWcdBulkEnrollmentConsent(itemId);
        }

        public Task<byte[]> GenerateJoinAadProvisioningPackage(int itemId)
        {
            return _microsoftOnlineServicesController.GenerateJoinAadProvisioningPackage(itemId);
        }

        public Task GenerateBprt(int orgItemId, string authCode, string redirectUri, int expirationDays)
        {
            return _microsoftOnlineServicesController.GenerateBprt(orgItemId, authCode, redirectUri, expirationDays);
        }

        public CloudAgreementAcceptance GetCloudAgreementAcceptanceForOrganization(int itemId)
        {
            return _microsoftCloudAgreementController.GetCloudAgreementAcceptanceForOrganization(itemId);
        }

        public void ResetCloudAgreementAcceptance(int itemId)
        {
            _microsoftCloudAgreementController.ResetCloudAgreementAcceptance(itemId);
        }

        public bool CheckCustomerAgreementsExistanse(int itemId)
        {
            return _microsoftCloudAgreementController.CheckCustomerAgreementsExistanse(itemId);
        }

        public void SendMSCloudAgreementMessages(int itemId, string webPortalUrl, string email)
        {
            _microsoftCloudAgreementController.SendMSCloudAgreementMessages(itemId, webPortalUrl, email);
        }

        public bool IsExchangeOnlineServiceAvailable(int itemId)
        {
            return _microsoftOnlineServicesController.IsExchangeOnlineServiceAvailable(itemId);
        }

        public IntResult VerifyServiceSettings(int serviceId)
        {
            return _microsoftOnlineServicesController.VerifyServiceSettings(serviceId);
        }

        public O365ContractsResult GetResellerFreeContracts(int itemId)
        {
            return _office365LicensesController.GetResellerFreeContracts(itemId);
        }

        public void StartSetFullQuotaTask(int packageId)
        {
            _office365LicensesController.StartSetFullQuotaTask(packageId);
        }

        public List<Office365OfferReference> GetOfferReferences(string offerId)
        {
            return _office365LicensesController.GetOfferReferences(offerId);
        }

        public ResultObject AddOfferReferences(string offerId, List<string> references)
        {
            return _office365LicensesController.AddOfferReferences(offerId, references);
        }

        public List<Office365OfferReference> GetServiceLevelOfferUpgrades(string offerId)
        {
            return _office365LicensesController.GetServiceLevelOfferUpgrades(offerId);
        }

        public ResultObject AddServiceLevelOfferUpgrades(string offerId, List<string> references)
        {
            return _office365LicensesController.AddServiceLevelOfferUpgrades(offerId, references);
        }

        public void UnsetFullQuotaSubscriptions(int itemId)
        {
            _office365LicensesController.UnsetFullQuotaSubscriptions(itemId);
        }

        public void SetFullQuotaSubscriptions(int itemId)
        {
            _office365LicensesController.SetFullQuotaSubscriptions(itemId);
        }

        public ResultObject ActivateSoftwareSubscription(int itemId, string offerId)
        {
            return _office365LicensesController.ActivateSoftwareSubscription(itemId, offerId);
        }

        public ResultObject CancelSoftwareSubscription(int itemId, string offerId, Guid subscriptionId)
        {
            return _office365LicensesController.CancelSoftwareSubscription(itemId, offerId, subscriptionId);
        }

        public ResultObject EnableAutoRenewSoftwareSubscription(int itemId, string offerId, Guid subscriptionId)
        {
            return _office365LicensesController.EnableAutoRenewSoftwareSubscription(itemId, offerId, subscriptionId);
        }

        public bool IsMsolServiceConfigured()
        {
            return _microsoftOnlineServicesController.IsMsolServiceConfigured();
        }

        public bool VerifyRefreshToken()
        {
            return _microsoftOnlineServicesController.VerifyRefreshToken();
        }

        public Task<bool> CompletePartnerCenterAuthorization(int userId, string authorizationCode, string redirectUri)
        {
            return _microsoftOnlineServicesController.CompletePartnerCenterAuthorization(userId, authorizationCode, redirectUri);
        }

        public PartnerBillingProfile GetPartnerBillingProfile(int packageId)
        {
            return _microsoftOnlineServicesController.GetPartnerBillingProfile(packageId);
        }

        public byte[] GetDemoPdfDocument()
        {
            return _microsoftOnlineServicesController.GetDemoPdfDocument();
        }

        public TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[] GetAllMsolServices(int userId)
        {
            return _microsoftOnlineServicesController.GetAllMsolServices(userId);
        }

        public DiagnosticSettingsModel[] GetDiagnosticSettings(int itemId, string workspaceId)
        {
            return _microsoftOnlineServicesController.GetDiagnosticSettings(itemId, workspaceId);
        }

        public int CreateDiagnosticSetting(TalleRex.EnterpriseServer.Base.Azure.CreateOrUpdateOfDiagnosticSettingsDataModel data)
        {
            return _microsoftOnlineServicesController.CreateDiagnosticSetting(data);
        }

        public int UpdateDiagnosticSetting(TalleRex.EnterpriseServer.Base.Azure.CreateOrUpdateOfDiagnosticSettingsDataModel data)
        {
            return _microsoftOnlineServicesController.UpdateDiagnosticSetting(data);
        }

        public bool SecurityDefaultsEnabled(int itemId)
        {
            return _entraAuthenticationController.SecurityDefaultsEnabled(itemId);
        }

        public void UpdateSecurityDefaultsEnabled(int itemId, bool isEnabled)
        {
            _entraAuthenticationController.UpdateSecurityDefaultsEnabled(itemId, isEnabled);
        }

        public OrganizationUser GetInfoForTestPurpose(int itemId, int accountId)
        {
            return _microsoftOnlineServicesController.GetInfoForTestPurpose(itemId, accountId);
        }

        public AzureResource[] GetTenantAzureStorageAccountResources(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantAzureStorageAccountResources(itemId);
        }

        public AzureStorageAccountsItem[] GetTenantStorageAccounts(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantStorageAccounts(itemId);
        }

        public AzureStorageContainerItem[] GetTenantStorageContainers(int itemId, string resourceGroupName, string accountName)
        {
            return _microsoftOnlineServicesController.GetTenantStorageContainers(itemId, resourceGroupName, accountName);
        }

        public AzureStorageDataProtection GetTenantStorageDataProtection(int itemId, string resourceGroupName, string accountName)
        {
            return _microsoftOnlineServicesController.GetTenantStorageDataProtection(itemId, resourceGroupName, accountName);
        }

        public AzureAdvisorRecommendationItem[] GetTenantAdvisorRecommendations(int itemId, string category)
        {
            return _microsoftOnlineServicesController.GetTenantAdvisorRecommendations(itemId, category);
        }

        public AzureCostQueryResult GetTenantAzureCosts(int itemId, DateTime from, DateTime to, string groupDimension, string groupTagKey, bool daily, bool amortized)
        {
            return _microsoftOnlineServicesController.GetTenantAzureCosts(itemId, from, to, groupDimension, groupTagKey, daily, amortized);
        }

        public AzureMetricQueryResult GetTenantAzureResourceMetrics(int itemId, string resourceId, string metricNames, string aggregation, DateTime from, DateTime to, string interval, string filter, int top, string orderBy)
        {
            return _microsoftOnlineServicesController.GetTenantAzureResourceMetrics(itemId, resourceId, metricNames, aggregation, from, to, interval, filter, top, orderBy);
        }

        public AzureStorageTierUsage GetTenantStorageTierUsage(int itemId, string resourceGroupName, string accountName)
        {
            return _microsoftOnlineServicesController.GetTenantStorageTierUsage(itemId, resourceGroupName, accountName);
        }

        public AzureReservationRecommendationItem[] GetTenantReservationRecommendations(int itemId, string lookBackPeriod)
        {
            return _microsoftOnlineServicesController.GetTenantReservationRecommendations(itemId, lookBackPeriod);
        }

        public AzureReservationItem[] GetPartnerReservations(int itemId)
        {
            return _microsoftOnlineServicesController.GetPartnerReservations(itemId);
        }

        public AzureReservationUtilizationItem[] GetPartnerReservationUtilization(int itemId, string reservationOrderId, string reservationId, bool daily, DateTime from, DateTime to)
        {
            return _microsoftOnlineServicesController.GetPartnerReservationUtilization(itemId, reservationOrderId, reservationId, daily, from, to);
        }

        public AzureSqlServerItem[] GetTenantSqlServers(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantSqlServers(itemId);
        }

        public AzureSqlFirewallRuleItem[] GetTenantSqlServerFirewallRules(int itemId, string resourceGroupName, string serverName)
        {
            return _microsoftOnlineServicesController.GetTenantSqlServerFirewallRules(itemId, resourceGroupName, serverName);
        }

        public AzureDefenderPlanItem[] GetTenantDefenderPlans(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantDefenderPlans(itemId);
        }

        public AzureDefenderSecureScore GetTenantDefenderSecureScore(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantDefenderSecureScore(itemId);
        }

        public AzureDefenderSecurityContactItem[] GetTenantDefenderSecurityContacts(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantDefenderSecurityContacts(itemId);
        }

        public AzureMySqlServerItem[] GetTenantMySqlFlexibleServers(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantMySqlFlexibleServers(itemId);
        }

        public AzureDbFirewallRuleItem[] GetTenantMySqlFlexibleServerFirewallRules(int itemId, string resourceGroupName, string serverName)
        {
            return _microsoftOnlineServicesController.GetTenantMySqlFlexibleServerFirewallRules(itemId, resourceGroupName, serverName);
        }

        public AzurePostgreSqlServerItem[] GetTenantPostgreSqlFlexibleServers(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantPostgreSqlFlexibleServers(itemId);
        }

        public AzureDbFirewallRuleItem[] GetTenantPostgreSqlFlexibleServerFirewallRules(int itemId, string resourceGroupName, string serverName)
        {
            return _microsoftOnlineServicesController.GetTenantPostgreSqlFlexibleServerFirewallRules(itemId, resourceGroupName, serverName);
        }

        public AzureCosmosDbAccountItem[] GetTenantCosmosDbAccounts(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantCosmosDbAccounts(itemId);
        }

        public AzureSqlDatabaseSecurityItem[] GetTenantSqlDatabaseSecurity(int itemId, string resourceGroupName, string serverName)
        {
            return _microsoftOnlineServicesController.GetTenantSqlDatabaseSecurity(itemId, resourceGroupName, serverName);
        }

        public AzureSqlDatabaseBackupPolicy[] GetTenantSqlDatabaseBackupPolicies(int itemId, string resourceGroupName, string serverName)
        {
            return _microsoftOnlineServicesController.GetTenantSqlDatabaseBackupPolicies(itemId, resourceGroupName, serverName);
        }

        public AzureSqlServerAuditingSettings GetTenantSqlServerAuditingSettings(int itemId, string resourceGroupName, string serverName)
        {
            return _microsoftOnlineServicesController.GetTenantSqlServerAuditingSettings(itemId, resourceGroupName, serverName);
        }

        public AzureActivityLogEvent[] GetTenantActivityLog(int itemId, DateTime fromUtc, DateTime toUtc)
        {
            return _microsoftOnlineServicesController.GetTenantActivityLog(itemId, fromUtc, toUtc);
        }

        public AzureRecoveryServicesVaultItem[] GetTenantRecoveryServicesVaults(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantRecoveryServicesVaults(itemId);
        }

        public AzureRecoveryServicesVaultConfig GetTenantRecoveryServicesVaultBackupConfig(int itemId, string resourceGroupName, string vaultName)
        {
            return _microsoftOnlineServicesController.GetTenantRecoveryServicesVaultBackupConfig(itemId, resourceGroupName, vaultName);
        }

        public AzureBackupJobItem[] GetTenantRecoveryServicesBackupJobs(int itemId, string resourceGroupName, string vaultName)
        {
            return _microsoftOnlineServicesController.GetTenantRecoveryServicesBackupJobs(itemId, resourceGroupName, vaultName);
        }

        public AzureBackupVaultItem[] GetTenantBackupVaults(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantBackupVaults(itemId);
        }

        public AzureBackupVaultConfig GetTenantBackupVaultConfig(int itemId, string resourceGroupName, string vaultName)
        {
            return _microsoftOnlineServicesController.GetTenantBackupVaultConfig(itemId, resourceGroupName, vaultName);
        }

        public AzureResourceLockItem[] GetTenantResourceLocks(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantResourceLocks(itemId);
        }

        public AzureNetworkSecurityGroupItem[] GetTenantNetworkSecurityGroups(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantNetworkSecurityGroups(itemId);
        }

        public AzurePublicIpAddressItem[] GetTenantPublicIpAddresses(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantPublicIpAddresses(itemId);
        }

        public AzureNetworkInterfaceItem[] GetTenantNetworkInterfaces(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantNetworkInterfaces(itemId);
        }

        public AzureApplicationGatewayItem[] GetTenantApplicationGateways(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantApplicationGateways(itemId);
        }

        public AzureVpnGatewayItem[] GetTenantVpnGateways(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantVpnGateways(itemId);
        }

        public AzureBastionHostItem[] GetTenantBastionHosts(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantBastionHosts(itemId);
        }

        public AzureDnsZoneItem[] GetTenantDnsZones(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantDnsZones(itemId);
        }

        public AzureDnsRecordSetItem[] GetTenantDnsZoneRecordSets(int itemId, string resourceGroupName, string zoneName)
        {
            return _microsoftOnlineServicesController.GetTenantDnsZoneRecordSets(itemId, resourceGroupName, zoneName);
        }

        public AzureVirtualMachineItem[] GetTenantVirtualMachines(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantVirtualMachines(itemId);
        }

        public AzureVmExtensionItem[] GetTenantVirtualMachineExtensions(int itemId, string resourceGroupName, string vmName)
        {
            return _microsoftOnlineServicesController.GetTenantVirtualMachineExtensions(itemId, resourceGroupName, vmName);
        }

        public AzureManagedDiskItem[] GetTenantManagedDisks(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantManagedDisks(itemId);
        }

        public AzureLogAnalyticsTableItem[] GetTenantLogAnalyticsWorkspaceTables(int itemId, string resourceGroupName, string workspaceName)
        {
            return _microsoftOnlineServicesController.GetTenantLogAnalyticsWorkspaceTables(itemId, resourceGroupName, workspaceName);
        }

        public AzureDataCollectionEndpointItem[] GetTenantDataCollectionEndpoints(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantDataCollectionEndpoints(itemId);
        }

        public DataCollectionRuleAssociationModel[] GetTenantDataCollectionRuleAssociations(int itemId, string resourceGroupName)
        {
            return _microsoftOnlineServicesController.GetTenantDataCollectionRuleAssociations(itemId, resourceGroupName);
        }

        public CopilotUsageUserDetailItem[] GetTenantCopilotUsageUserDetail(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantCopilotUsageUserDetail(itemId, period);
        }

        public string GetTenantOffice365ActiveUserDetail(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantOffice365ActiveUserDetail(itemId, period);
        }

        public string GetTenantEmailActivityUserDetail(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantEmailActivityUserDetail(itemId, period);
        }

        public string GetTenantTeamsUserActivityUserDetail(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantTeamsUserActivityUserDetail(itemId, period);
        }

        public string GetTenantOneDriveActivityUserDetail(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantOneDriveActivityUserDetail(itemId, period);
        }

        public string GetTenantSharePointActivityUserDetail(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantSharePointActivityUserDetail(itemId, period);
        }

        public string GetTenantOffice365ServicesUserCounts(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantOffice365ServicesUserCounts(itemId, period);
        }

        public string GetTenantMailboxUsageDetail(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantMailboxUsageDetail(itemId, period);
        }

        public bool GetTenantReportNamesConcealed(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantReportNamesConcealed(itemId);
        }

        public string GetTenantCopilotUserCountSummary(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantCopilotUserCountSummary(itemId, period);
        }

        public string GetTenantCopilotUserCountTrend(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantCopilotUserCountTrend(itemId, period);
        }

        public OAuth2PermissionGrantReportItem[] GetTenantOAuth2PermissionGrants(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantOAuth2PermissionGrants(itemId);
        }

        public OAuth2PermissionGrantsPage GetTenantOAuth2PermissionGrantsPage(int itemId, int pageSize, string pageToken)
        {
            return _microsoftOnlineServicesController.GetTenantOAuth2PermissionGrantsPage(itemId, pageSize, pageToken);
        }

        public AuditLogQuery StartTenantCopilotInteractionAuditQuery(int itemId, int daysBack)
        {
            return _microsoftOnlineServicesController.StartTenantCopilotInteractionAuditQuery(itemId, daysBack);
        }

        public AuditLogQuery StartTenantAuditLogQuery(int itemId, DateTime fromUtc, DateTime? toUtc, string[] operations, string[] userPrincipalNames, string[] recordTypes, string[] objectIds, string freeText)
        {
            return _microsoftOnlineServicesController.StartTenantAuditLogQuery(itemId, fromUtc, toUtc, operations, userPrincipalNames, recordTypes, objectIds, freeText);
        }

        public AuditLogQuery GetTenantAuditLogQueryStatus(int itemId, string queryId)
        {
            return _microsoftOnlineServicesController.GetTenantAuditLogQueryStatus(itemId, queryId);
        }

        public AuditLogRecord[] GetTenantAuditLogQueryRecords(int itemId, string queryId)
        {
            return _microsoftOnlineServicesController.GetTenantAuditLogQueryRecords(itemId, queryId);
        }

        public AuditLogRecordsPage GetTenantAuditLogQueryRecordsPage(int itemId, string queryId, int pageSize, string pageToken)
        {
            return _microsoftOnlineServicesController.GetTenantAuditLogQueryRecordsPage(itemId, queryId, pageSize, pageToken);
        }

        public AzureCognitiveServicesAccountItem[] GetTenantCognitiveServicesAccounts(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantCognitiveServicesAccounts(itemId);
        }

        public AzureCognitiveServicesDeploymentItem[] GetTenantCognitiveServicesDeployments(int itemId, string resourceGroupName, string accountName)
        {
            return _microsoftOnlineServicesController.GetTenantCognitiveServicesDeployments(itemId, resourceGroupName, accountName);
        }

        public AzureMachineLearningWorkspaceItem[] GetTenantMachineLearningWorkspaces(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantMachineLearningWorkspaces(itemId);
        }

        public string GetTenantSharePointSiteUsageDetail(int itemId, string period)
        {
            return _microsoftOnlineServicesController.GetTenantSharePointSiteUsageDetail(itemId, period);
        }

        public SharePointTenantSettingsModel GetTenantSharePointTenantSettings(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantSharePointTenantSettings(itemId);
        }

        public AzureKeyVaultItem[] GetTenantKeyVaults(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantKeyVaults(itemId);
        }

        public AzureKeyVaultObjectItem[] GetTenantKeyVaultSecretsMetadata(int itemId, string resourceGroupName, string vaultName)
        {
            return _microsoftOnlineServicesController.GetTenantKeyVaultSecretsMetadata(itemId, resourceGroupName, vaultName);
        }

        public AzureKeyVaultObjectItem[] GetTenantKeyVaultKeysMetadata(int itemId, string resourceGroupName, string vaultName)
        {
            return _microsoftOnlineServicesController.GetTenantKeyVaultKeysMetadata(itemId, resourceGroupName, vaultName);
        }

        public AzureAppServiceCertificateItem[] GetTenantAppServiceCertificates(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantAppServiceCertificates(itemId);
        }

        public AzureAppServiceItem[] GetTenantAppServices(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantAppServices(itemId);
        }

        public AzureAppServiceBackupItem[] GetTenantAppServiceBackups(int itemId, string resourceGroupName, string siteName)
        {
            return _microsoftOnlineServicesController.GetTenantAppServiceBackups(itemId, resourceGroupName, siteName);
        }

        public AzureResource[] GetTenantAzureResources(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantAzureResources(itemId);
        }

        public AzureResourcesPage GetTenantAzureResourcesPage(int itemId, int pageSize, int pageIndex)
        {
            return _microsoftOnlineServicesController.GetTenantAzureResourcesPage(itemId, pageSize, pageIndex);
        }

        public AzureOMSWorkspace[] GetAzureWorkspacesSimplify(int itemId)
        {
            return _microsoftOnlineServicesController.GetAzureWorkspacesSimplify(itemId);
        }

        public AzureOMSWorkspace[] GetAzureWorkspacesBySubscriptionSimplify(int orgItemId, string subcriptionId)
        {
            return _microsoftOnlineServicesController.GetAzureWorkspacesBySubscriptionSimplify(orgItemId, subcriptionId);
        }

        public SystemPreferredMfaPolicy GetSystemPreferredMfaPolicy(int itemId)
        {
            return _entraAuthenticationController.GetSystemPreferredMfaPolicy(itemId);
        }

        public void UpdateSystemPreferredMfaPolicy(int itemId, SystemPreferredMfaPolicy policy)
        {
            _entraAuthenticationController.UpdateSystemPreferredMfaPolicy(itemId, policy);
        }

        public DataCollectionRuleModel? GetDataCollectionRule(int orgItemId, int workspaceId)
        {
            return _microsoftOnlineServicesController.GetDataCollectionRule(orgItemId, workspaceId);
        }

        public Task UpdateDataCollectionRule(DataCollectionRuleModel dataCollectionRule, string azureWorkspaceId, int orgItemId, string subscriptionId)
        {
            return _microsoftOnlineServicesController.UpdateDataCollectionRule(dataCollectionRule, azureWorkspaceId, orgItemId, subscriptionId);
        }

        public Task RemoveDataCollectionRule(string ruleName, string azureWorkspaceId, int orgItemId, string subscriptionId)
        {
            return _microsoftOnlineServicesController.RemoveDataCollectionRule(ruleName, azureWorkspaceId, orgItemId, subscriptionId);
        }

        public Task<DataCollectionRuleModel[]> GetDataCollectionRules(int orgItemId, string azureWorkspaceId, string subscriptionId)
        {
            return _microsoftOnlineServicesController.GetDataCollectionRules(orgItemId, azureWorkspaceId, subscriptionId);
        }

        public Task<AssociateDataCollectionRuleResponse?> AssociateDataCollectionRule(Guid deviceGuid)
        {
            return _microsoftOnlineServicesController.AssociateDataCollectionRule(deviceGuid);
        }

        public Task RemoveDataCollectionRuleAssociation(Guid deviceGuid, string objectId)
        {
            return _microsoftOnlineServicesController.RemoveDataCollectionRuleAssociation(deviceGuid, objectId);
        }

        public Task<AuthMethod[]> GetUserAuthMethods(int orgItemId, string userPrincipalName)
        {
            return _entraAuthenticationController.GetUserAuthMethods(orgItemId, userPrincipalName);
        }

        public Task<NewCreatedSubscription?> CreateSubscriptionInAzurePlan(int orgItemId, string subscriptionFriendlyName, string aliasForNewSubscription)
        {
            return _azurePlanSubscriptionsController.CreateSubscriptionInAzurePlan(orgItemId, subscriptionFriendlyName, aliasForNewSubscription);
        }

        public CustomerSnapshotReportScoresModel GetCustomerSnapshotReportData(int itemId)
        {
            return _microsoftOnlineServicesController.GetCustomerSnapshotReportData(itemId);
        }

        public CustomerSnapshotReportScoresModel GetSecurityScoresForWidget(int itemId)
        {
            return _microsoftOnlineServicesController.GetSecurityScoresForWidget(itemId);
        }

        public QuotaValueInfo[] GetPackageSoftwareQuotas(int packageId)
        {
            return _office365LicensesController.GetPackageSoftwareQuotas(packageId);
        }

        public QuotaValueInfo[] GetPackageAddonSoftwareQuotas(int packageAddonId)
        {
            return _office365LicensesController.GetPackageAddonSoftwareQuotas(packageAddonId);
        }

        public IncidentsCountModel? GetMicrosoftDefenderIncidentsCount(int packageId, int orgItemId)
        {
            return _microsoftOnlineServicesController.GetMicrosoftDefenderIncidentsCount(packageId, orgItemId);
        }

        public bool HasMicrosoftOnlineService(int orgItemId)
        {
            return _microsoftOnlineServicesController.HasMicrosoftOnlineService(orgItemId);
        }

        public Task<string> SyncDeviceWithWindowsAutopilot(Guid deviceGuid, int? orgItemId)
        {
            return _microsoftOnlineServicesController.SyncDeviceWithWindowsAutopilot(deviceGuid, orgItemId);
        }

        public Task DeleteAutopilotDevice(Guid deviceGuid)
        {
            return _microsoftOnlineServicesController.DeleteAutopilotDevice(deviceGuid);
        }

        public Task DeleteDevicesGroup(int orgItemId, int templateId)
        {
            return _microsoftOnlineServicesController.DeleteDevicesGroup(orgItemId, templateId);
        }

        public Task DeleteDeviceProfileGroups(int orgItemId, int templateId)
        {
            return _microsoftOnlineServicesController.DeleteDeviceProfileGroups(orgItemId, templateId);
        }

        public Task CreateDevicesGroup(int orgItemId, int templateId)
        {
            return _microsoftOnlineServicesController.CreateDevicesGroup(orgItemId, templateId);
        }

        public Task EnableAutopatchDevicesGroup(int orgItemId, int templateId)
        {
            return _microsoftOnlineServicesController.EnableAutopatchDevicesGroup(orgItemId, templateId);
        }

        public Task DisableAutopatchDevicesGroup(int orgItemId, int templateId)
        {
            return _microsoftOnlineServicesController.DisableAutopatchDevicesGroup(orgItemId, templateId);
        }

        public Task RenameDevicesGroup(int orgItemId, string oldGroupName, string newGroupName, string templateName)
        {
            return _microsoftOnlineServicesController.RenameDevicesGroup(orgItemId, oldGroupName, newGroupName, templateName);
        }

        public IntuneWindowsAutopilotProfile[] GetWindowsAutopilotProfiles(int orgItemId, bool includeAssignments)
        {
            return _microsoftOnlineServicesController.GetWindowsAutopilotProfiles(orgItemId, includeAssignments);
        }

        public TenantSensitivityLabel[] GetTenantSensitivityLabels(int itemId)
        {
            return _azureInformationProtectionController.GetTenantSensitivityLabels(itemId);
        }

        public SensitivityLabelDeploymentResult DeployDefaultSensitivityLabels(int itemId, SensitivityLabelDefinition[] labels, string policyName)
        {
            return _azureInformationProtectionController.DeployDefaultSensitivityLabels(itemId, labels, policyName);
        }

        public SensitivityLabelComplianceStatus CheckSensitivityLabelCompliance(int itemId, string[] expectedLabelNames)
        {
            return _azureInformationProtectionController.CheckSensitivityLabelCompliance(itemId, expectedLabelNames);
        }

        public BoolResult O365CustomerExist(int itemId, Guid tenantId)
        {
            return _microsoftOnlineServicesController.O365CustomerExist(itemId, tenantId);
        }

        public O365CustomerCreateResult O365CreateCustomer(int itemId, O365CreateCustomer customerProfile)
        {
            return _microsoftOnlineServicesController.O365CreateCustomer(itemId, customerProfile);
        }

        public void CreateCustomerPostProcessing(string emailForSendCustomerAgreement, int orgItemId, string portalAddress, int userId)
        {
            _microsoftOnlineServicesController.CreateCustomerPostProcessing(emailForSendCustomerAgreement, orgItemId, portalAddress, userId);
        }

        public void SendPartnerInvitationLetter(int itemId)
        {
            _microsoftOnlineServicesController.SendPartnerInvitationLetter(itemId);
        }

        public ResultObject O365UpdateProfile(int itemId, Guid tenantId, O365Profile profile)
        {
            return _microsoftOnlineServicesController.O365UpdateProfile(itemId, tenantId, profile);
        }

        public ProfileResult O365GetProfileByTenantId(int itemId, Guid tenantId)
        {
            return _microsoftOnlineServicesController.O365GetProfileByTenantId(itemId, tenantId);
        }

        public O365DomainInfoResult AddO365Domain(int itemId, int domainId)
        {
            return _office365DomainsController.AddO365Domain(itemId, domainId);
        }

        public ResultObject ChangeO365DomainType(int itemId, int domainId, MosDomainTypes type)
        {
            return _office365DomainsController.ChangeO365DomainType(itemId, domainId, type);
        }

        public O365DomainInfo GetO365Domain(int itemId, int domainId)
        {
            return _office365DomainsController.GetO365Domain(itemId, domainId);
        }

        public List<O365DomainInfo> GetO365AllTenantDomainsByTenantId(string tenantId)
        {
            return _office365DomainsController.GetO365AllTenantDomainsByTenantId(tenantId);
        }

        public O365DomainInfo GetO365DefaultDomain(int itemId)
        {
            return _office365DomainsController.GetO365DefaultDomain(itemId);
        }

        public List<DnsRecord> GetO365DomainDnsRecords(int itemId, int domainId)
        {
            return _office365DomainsController.GetO365DomainDnsRecords(itemId, domainId);
        }

        public O365DomainVerificationDns GetO365DomainVerificationDns(int itemId, int domainId)
        {
            return _office365DomainsController.GetO365DomainVerificationDns(itemId, domainId);
        }

        public ResultObject VerifyO365Domain(int itemId, int domainId)
        {
            return _office365DomainsController.VerifyO365Domain(itemId, domainId);
        }

        public IList<O365DomainDependencyInfo> GetO365DomainDependencies(int itemId, int domainId)
        {
            return _office365DomainsController.GetO365DomainDependencies(itemId, domainId);
        }

        public ResultObject RemoveO365Domain(int itemId, int domainId)
        {
            return _office365DomainsController.RemoveO365Domain(itemId, domainId);
        }

        public ResultObject SyncOrgDomainsWithO365Domains(int itemId)
        {
            return _office365DomainsController.SyncOrgDomainsWithO365Domains(itemId);
        }

        public int IsO365Domain(int itemId, int domainId)
        {
            return _office365DomainsController.IsO365Domain(itemId, domainId);
        }

        public bool IsAccountUseO365Domain(int itemId, string userPrincipalName)
        {
            return _office365DomainsController.IsAccountUseO365Domain(itemId, userPrincipalName);
        }

        public ResultObject AutoVerifyO365Domain(int itemId, int domainId)
        {
            return _office365DomainsController.AutoVerifyO365Domain(itemId, domainId);
        }

        public DnsRecord? GetOffice365DomainDnsRecord(string domain, DnsRecordType dnsRecordType)
        {
            return _office365DomainsController.GetOffice365DomainDnsRecord(domain, dnsRecordType);
        }

        public bool IsEDiscoverySearchInProgress(int accountId)
        {
            return _microsoftOnlineServicesController.IsEDiscoverySearchInProgress(accountId);
        }

        public int StartEDiscoverySearch(int packageId, int itemId, int accountId, int[] archiveIds, PstSearchFilters filters, string sendReportTo, int createdBy)
        {
            return _microsoftOnlineServicesController.StartEDiscoverySearch(packageId, itemId, accountId, archiveIds, filters, sendReportTo, createdBy);
        }

        public List<RiskyUserModel> GetRiskyUsers(int itemId)
        {
            return _microsoftOnlineServicesController.GetRiskyUsers(itemId);
        }

        public List<RiskDetection> GetRiskDetections(int itemId, int? startWithinLastXDays)
        {
            return _microsoftOnlineServicesController.GetRiskDetections(itemId, startWithinLastXDays);
        }

        public List<RiskySignIn> GetRiskySignIns(int itemId, int? startWithinLastXDays, RiskySignInRiskState[] riskStates)
        {
            return _microsoftOnlineServicesController.GetRiskySignIns(itemId, startWithinLastXDays, riskStates);
        }

        public List<RiskDetection> GetRiskDetectionsForUser(int itemId, int accountId)
        {
            return _microsoftOnlineServicesController.GetRiskDetectionsForUser(itemId, accountId);
        }

        public ApplicationExpiration[] GetTenantApplicationExpirations(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantApplicationExpirations(itemId);
        }

        public ConsentedAppReportItem[] GetTenantConsentedApps(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantConsentedApps(itemId);
        }

        public AppRegistrationHygieneItem[] GetTenantAppRegistrationHygiene(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantAppRegistrationHygiene(itemId);
        }

        public AppConsentAuditItem[] GetTenantConsentedAppsAudit(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantConsentedAppsAudit(itemId);
        }

        public AppSignInActivityItem[] GetTenantServicePrincipalSignInActivities(int itemId)
        {
            return _microsoftOnlineServicesController.GetTenantServicePrincipalSignInActivities(itemId);
        }

        public AppSignInActivitiesPage GetTenantServicePrincipalSignInActivitiesPage(int itemId, int pageSize, string? pageToken)
        {
            return _microsoftOnlineServicesController.GetTenantServicePrincipalSignInActivitiesPage(itemId, pageSize, pageToken);
        }

        public SignInLogModel[] GetUserSignInLogs(int itemId, string userPrincipalName, int days)
        {
            return _microsoftOnlineServicesController.GetUserSignInLogs(itemId, userPrincipalName, days);
        }

        public SignInLogsPage GetTenantSignInLogsPage(int itemId, DateTime? fromUtc, DateTime? toUtc, string? userPrincipalName, string? ipAddress, string? appDisplayName, string? result, string[]? eventTypes, int pageSize, string? pageToken)
        {
            return _microsoftOnlineServicesController.GetTenantSignInLogsPage(itemId, fromUtc, toUtc, userPrincipalName, ipAddress, appDisplayName, result, eventTypes, pageSize, pageToken);
        }

        public LegacyAuthSignInSummaryItem[] GetTenantLegacyAuthSignInSummary(int itemId, int days)
        {
            return _microsoftOnlineServicesController.GetTenantLegacyAuthSignInSummary(itemId, days);
        }

        public Task<PagedData<IntuneEspProfile>?> GetEspProfiles(string filterValue, string orderBy, int pageSize, int pageIndex, int? orgItemId)
        {
            return _microsoftOnlineServicesController.GetEspProfiles(filterValue, orderBy, pageSize, pageIndex, orgItemId);
        }

        public Task<IntuneEspProfile?> GetEspProfile(int id)
        {
            return _microsoftOnlineServicesController.GetEspProfile(id);
        }

        public Task<int> CreateEspProfile(IntuneEspProfile profile)
        {
            return _microsoftOnlineServicesController.CreateEspProfile(profile);
        }

        public Task UpdateEspProfile(IntuneEspProfile profile)
        {
            return _microsoftOnlineServicesController.UpdateEspProfile(profile);
        }

        public Task DeleteEspProfile(int id)
        {
            return _microsoftOnlineServicesController.DeleteEspProfile(id);
        }

        public Task ResetEspProfileToDefault(int id)
        {
            return _microsoftOnlineServicesController.ResetEspProfileToDefault(id);
        }

        public Task SetDefaultEspProfile(int id)
        {
            return _microsoftOnlineServicesController.SetDefaultEspProfile(id);
        }

        public Task<IntuneEspOrganizationProfile> DeployEspProfile(int orgItemId, int espProfileId)
        {
            return _microsoftOnlineServicesController.DeployEspProfile(orgItemId, espProfileId);
        }

        public Task UndeployEspProfile(int orgItemId, int espOrgProfileId)
        {
            return _microsoftOnlineServicesController.UndeployEspProfile(orgItemId, espOrgProfileId);
        }

        public Task<IntuneEspProfileAssignment> CreateEspAssignment(int orgItemId, int espOrgProfileId, string groupId)
        {
            return _microsoftOnlineServicesController.CreateEspAssignment(orgItemId, espOrgProfileId, groupId);
        }

        public Task DeleteEspAssignment(int orgItemId, int espOrgProfileId, int assignmentId)
        {
            return _microsoftOnlineServicesController.DeleteEspAssignment(orgItemId, espOrgProfileId, assignmentId);
        }

        public IntuneEnrollmentStatusPage[] GetEnrollmentStatusPages(int orgItemId)
        {
            return _microsoftOnlineServicesController.GetEnrollmentStatusPages(orgItemId);
        }

        public List<OrganizationSecurityGroup> GetO365GroupsForImport(int itemId)
        {
            return _office365SyncController.GetO365GroupsForImport(itemId);
        }

        public IntResult ImportO365Groups(int itemId, List<ExchangeAccount> accounts, int locationId)
        {
            return _office365SyncController.ImportO365Groups(itemId, accounts, locationId);
        }

        public ResultObject SyncGroupWithO365(int itemId, int accountId, List<ExchangeAccount> usersToDelete, ExchangeAccount[] guestUsers, string[] memberAccountIdentitiesOverride)
        {
            return _office365SyncController.SyncGroupWithO365(itemId, accountId, usersToDelete, guestUsers, memberAccountIdentitiesOverride);
        }

        public Microsoft365Group[] GetAllMicrosoft365Groups(int itemId)
        {
            return _microsoftOnlineServicesController.GetAllMicrosoft365Groups(itemId);
        }

        public Microsoft365Group[] GetAllMicrosoft365GroupsFromAzure(int itemId)
        {
            return _microsoftOnlineServicesController.GetAllMicrosoft365GroupsFromAzure(itemId);
        }

        public Microsoft365Group GetMicrosoft365Group(int itemId, string groupDisplayNameOrId)
        {
            return _microsoftOnlineServicesController.GetMicrosoft365Group(itemId, groupDisplayNameOrId);
        }

        public Microsoft365Group GetMicrosoft365GroupAndRefreshAccount(int itemId, string groupId)
        {
            return _microsoftOnlineServicesController.GetMicrosoft365GroupAndRefreshAccount(itemId, groupId);
        }

        public ExchangeAccount[] GetGroupMembers(int itemId, string groupId)
        {
            return _microsoftOnlineServicesController.GetGroupMembers(itemId, groupId);
        }

        public void SetGroupMembers(int itemId, string groupId, ExchangeAccount[] members)
        {
            _microsoftOnlineServicesController.SetGroupMembers(itemId, groupId, members);
        }

        public void DeleteMicrosoft365Group(int itemId, string groupId)
        {
            _microsoftOnlineServicesController.DeleteMicrosoft365Group(itemId, groupId);
        }

        public void UpdateMicrosoft365Group(int itemId, string groupId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
        {
            _microsoftOnlineServicesController.UpdateMicrosoft365Group(itemId, groupId, displayName, mailNickname, description, ownersUserPrincipalNames);
        }

        public string CreateMicrosoft365Group(int itemId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
        {
            return _microsoftOnlineServicesController.CreateMicrosoft365Group(itemId, displayName, mailNickname, description, ownersUserPrincipalNames);
        }

        public OrganizationSecurityGroup[] GetPartnerSecurityGroups()
        {
            return _microsoftOnlineServicesController.GetPartnerSecurityGroups();
        }

        public ResultObject UnSyncGroupWithO365(int itemId, int accountId)
        {
            return _office365SyncController.UnSyncGroupWithO365(itemId, accountId);
        }

        public GuestUsersPaged GetGuestUsersPaged(int itemId, NoLoginFilter noLoginFilter, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _guestUsersController.GetGuestUsersPaged(itemId, noLoginFilter, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public void RemoveGuestUser(int itemId, string userPrincipalName, string objectId)
        {
            _guestUsersController.RemoveGuestUser(itemId, userPrincipalName, objectId);
        }

        public GuestUser GetGuestUser(int itemId, string objectId)
        {
            return _guestUsersController.GetGuestUser(itemId, objectId);
        }

        public void InviteGuestUser(int itemId, string emailAddress, string inviteMessage, int expirationTimeInDays, string redirectUrl, string displayName)
        {
            _guestUsersController.InviteGuestUser(itemId, emailAddress, inviteMessage, expirationTimeInDays, redirectUrl, displayName);
        }

        public void UpdateGuestUserExpirationTime(int itemId, string objectId, int expirationTimeInDays)
        {
            _guestUsersController.UpdateGuestUserExpirationTime(itemId, objectId, expirationTimeInDays);
        }

        public GuestUser[] GetGuestUsers(int itemId)
        {
            return _guestUsersController.GetGuestUsers(itemId);
        }

        public Task SetGuestUserDisplayName(int itemId, string objectId, string displayName)
        {
            return _guestUsersController.SetGuestUserDisplayName(itemId, objectId, displayName);
        }

        public ServiceHealth[] GetHealthOverviews(int itemId)
        {
            return _microsoftOnlineServicesController.GetHealthOverviews(itemId);
        }

        public Task<IntuneDevicesProfile[]> GetIntuneDevicesProfiles(int orgItemId)
        {
            return _microsoftOnlineServicesController.GetIntuneDevicesProfiles(orgItemId);
        }

        public Task<byte[]> ExportIntuneDevicesPolicyFromDeviceSettings(DeviceIntuneSettings settings)
        {
            return _microsoftOnlineServicesController.ExportIntuneDevicesPolicyFromDeviceSettings(settings);
        }

        public Task<byte[]> ExportIntuneDevicesPolicy(IntuneDeviceTemplateSetting[] settings, IntuneSettingsPlatformType platform)
        {
            return _microsoftOnlineServicesController.ExportIntuneDevicesPolicy(settings, platform);
        }

        public Task SyncIntuneDevicesTemplateSettings(int orgItemId, int templateId)
        {
            return _microsoftOnlineServicesController.SyncIntuneDevicesTemplateSettings(orgItemId, templateId);
        }

        public Task SyncIntuneComplianceTemplateSettings(int orgItemId, int templateId)
        {
            return _microsoftOnlineServicesController.SyncIntuneComplianceTemplateSettings(orgItemId, templateId);
        }

        public Task<IntuneApp> GetIntuneApp(int? orgItemId, int id)
        {
            return _microsoftOnlineServicesController.GetIntuneApp(orgItemId, id);
        }

        public Task<List<IntuneApp>> GetIntuneApps(int? orgItemId)
        {
            return _microsoftOnlineServicesController.GetIntuneApps(orgItemId);
        }

        public Task<int> CreateIntuneApp(IntuneApp intuneApp)
        {
            return _microsoftOnlineServicesController.CreateIntuneApp(intuneApp);
        }

        public Task UpdateIntuneApp(IntuneApp intuneApp)
        {
            return _microsoftOnlineServicesController.UpdateIntuneApp(intuneApp);
        }

        public Task DeleteIntuneApp(int? orgItemId, int id)
        {
            return _microsoftOnlineServicesController.DeleteIntuneApp(orgItemId, id);
        }

        public Task DetachIntuneApp(int? orgItemId, int id)
        {
            return _microsoftOnlineServicesController.DetachIntuneApp(orgItemId, id);
        }

        public Task SyncIntuneApps(int? orgItemId, bool skipNotChangedApps)
        {
            return _microsoftOnlineServicesController.SyncIntuneApps(orgItemId, skipNotChangedApps);
        }

        public Task ReconcileAccountIntuneAppMemberships(int accountId)
        {
            return _microsoftOnlineServicesController.ReconcileAccountIntuneAppMemberships(accountId);
        }

        public Task ReconcileIntuneAppAccountMemberships(int intuneAppId)
        {
            return _microsoftOnlineServicesController.ReconcileIntuneAppAccountMemberships(intuneAppId);
        }

        public Task<List<IntuneAppMembershipStatus>> GetAccountIntuneAppMembershipStatuses(int accountId)
        {
            return _microsoftOnlineServicesController.GetAccountIntuneAppMembershipStatuses(accountId);
        }

        public Task<List<IntuneAppMembershipStatus>> GetIntuneAppAccountMembershipStatuses(int? orgItemId, int intuneAppId)
        {
            return _microsoftOnlineServicesController.GetIntuneAppAccountMembershipStatuses(orgItemId, intuneAppId);
        }

        public Task ReconcilePolicyIntuneAppMemberships(int profileId)
        {
            return _microsoftOnlineServicesController.ReconcilePolicyIntuneAppMemberships(profileId);
        }

        public Task ReconcileIntuneAppPolicyMemberships(int intuneAppId)
        {
            return _microsoftOnlineServicesController.ReconcileIntuneAppPolicyMemberships(intuneAppId);
        }

        public Task<List<IntuneAppMembershipStatus>> GetPolicyIntuneAppMembershipStatuses(int profileId)
        {
            return _microsoftOnlineServicesController.GetPolicyIntuneAppMembershipStatuses(profileId);
        }

        public Task<List<IntuneAppMembershipStatus>> GetIntuneAppPolicyMembershipStatuses(int? orgItemId, int intuneAppId)
        {
            return _microsoftOnlineServicesController.GetIntuneAppPolicyMembershipStatuses(orgItemId, intuneAppId);
        }

        public bool IsIntuneAppLogoEnabled()
        {
            return _microsoftOnlineServicesController.IsIntuneAppLogoEnabled();
        }

        public Task<string> SetIntuneAppLogo(int orgItemId, int intuneAppId, byte[] logo)
        {
            return _microsoftOnlineServicesController.SetIntuneAppLogo(orgItemId, intuneAppId, logo);
        }

        public Task<byte[]> GetIntuneAppLogo(int intuneAppId)
        {
            return _microsoftOnlineServicesController.GetIntuneAppLogo(intuneAppId);
        }

        public Task<List<IntuneAppOrg>> GetOrgIntuneApps(int? orgItemId)
        {
            return _microsoftOnlineServicesController.GetOrgIntuneApps(orgItemId);
        }

        public Task<List<IntuneAppOrg>> GetOrgIntuneAppsByAccountId(int? orgItemId, int accountId)
        {
            return _microsoftOnlineServicesController.GetOrgIntuneAppsByAccountId(orgItemId, accountId);
        }

        public Task<List<IntuneAppOrg>> GetOrgIntuneAppsByPolicyId(int? orgItemId, int profileId)
        {
            return _microsoftOnlineServicesController.GetOrgIntuneAppsByPolicyId(orgItemId, profileId);
        }

        public Task SetIntuneAppsToAccount(int? orgItemId, int accountId, List<int> appIds)
        {
            return _microsoftOnlineServicesController.SetIntuneAppsToAccount(orgItemId, accountId, appIds);
        }

        public Task SetIntuneAppsToPolicy(int? orgItemId, int profileId, List<int> appIds)
        {
            return _microsoftOnlineServicesController.SetIntuneAppsToPolicy(orgItemId, profileId, appIds);
        }

        public Task<List<int>> GetAccountIdsByIntuneAppId(int? orgItemId, int intuneAppId)
        {
            return _microsoftOnlineServicesController.GetAccountIdsByIntuneAppId(orgItemId, intuneAppId);
        }

        public Task SetIntuneAppAccountIds(int? orgItemId, int intuneAppId, List<int> accountIds)
        {
            return _microsoftOnlineServicesController.SetIntuneAppAccountIds(orgItemId, intuneAppId, accountIds);
        }

        public Task SaveIntuneAppUsers(int? orgItemId, int intuneAppId, List<int> accountIds)
        {
            return _microsoftOnlineServicesController.SaveIntuneAppUsers(orgItemId, intuneAppId, accountIds);
        }

        public Task SaveIntuneAppsForAccount(int? orgItemId, int accountId, List<int> appIds)
        {
            return _microsoftOnlineServicesController.SaveIntuneAppsForAccount(orgItemId, accountId, appIds);
        }

        public Task<List<int>> GetPolicyIdsByIntuneAppId(int? orgItemId, int intuneAppId)
        {
            return _microsoftOnlineServicesController.GetPolicyIdsByIntuneAppId(orgItemId, intuneAppId);
        }

        public Task SetIntuneAppPolicyIds(int? orgItemId, int intuneAppId, List<int> policyIds)
        {
            return _microsoftOnlineServicesController.SetIntuneAppPolicyIds(orgItemId, intuneAppId, policyIds);
        }

        public Task SaveIntuneAppPolicies(int? orgItemId, int intuneAppId, List<int> policyIds)
        {
            return _microsoftOnlineServicesController.SaveIntuneAppPolicies(orgItemId, intuneAppId, policyIds);
        }

        public Task SaveIntuneAppsForPolicy(int? orgItemId, int profileId, List<int> appIds)
        {
            return _microsoftOnlineServicesController.SaveIntuneAppsForPolicy(orgItemId, profileId, appIds);
        }

        public Task<List<IntuneAppOrg>> GetOrgIntuneAppsByDeviceSettingId(int? orgItemId, int settingId)
        {
            return _microsoftOnlineServicesController.GetOrgIntuneAppsByDeviceSettingId(orgItemId, settingId);
        }

        public Task<List<int>> GetDeviceSettingIdsByIntuneAppId(int? orgItemId, int intuneAppId)
        {
            return _microsoftOnlineServicesController.GetDeviceSettingIdsByIntuneAppId(orgItemId, intuneAppId);
        }

        public Task SaveIntuneAppDeviceSettings(int? orgItemId, int intuneAppId, List<int> settingIds)
        {
            return _microsoftOnlineServicesController.SaveIntuneAppDeviceSettings(orgItemId, intuneAppId, settingIds);
        }

        public Task SaveIntuneAppsForDeviceSetting(int? orgItemId, int settingId, List<int> appIds)
        {
            return _microsoftOnlineServicesController.SaveIntuneAppsForDeviceSetting(orgItemId, settingId, appIds);
        }

        public Task<List<IntuneAppMembershipStatus>> GetDeviceSettingIntuneAppMembershipStatuses(int settingId)
        {
            return _microsoftOnlineServicesController.GetDeviceSettingIntuneAppMembershipStatuses(settingId);
        }

        public Task<List<IntuneAppMembershipStatus>> GetIntuneAppDeviceSettingMembershipStatuses(int? orgItemId, int intuneAppId)
        {
            return _microsoftOnlineServicesController.GetIntuneAppDeviceSettingMembershipStatuses(orgItemId, intuneAppId);
        }

        public ResultObject AddO365LicenseToUser(O365UserLicense license, bool isUserNew)
        {
            return _office365LicensesController.AddO365LicenseToUser(license, isUserNew);
        }

        public ResultObject AddO365ExternalLicenseToUser(O365UserLicense license)
        {
            return _office365LicensesController.AddO365ExternalLicenseToUser(license);
        }

        public O365OffersAndSubscriptions GetExternalLicensesOffersForTenant(int itemId)
        {
            return _office365LicensesController.GetExternalLicensesOffersForTenant(itemId);
        }

        public BulkAssignResultItem[] AddO365LicenseToUsers(O365UserLicense license, int[] accountIds)
        {
            return _office365LicensesController.AddO365LicenseToUsers(license, accountIds);
        }

        public int RunAssignO365LicenseTask(int itemId, O365UserLicense license, int[] accountIds, UserInfo selectedUser)
        {
            return _office365LicensesController.RunAssignO365LicenseTask(itemId, license, accountIds, selectedUser);
        }

        public int RunChangeO365ServicePlansTask(int itemId, string[] actionsData)
        {
            return _office365LicensesController.RunChangeO365ServicePlansTask(itemId, actionsData);
        }

        public O365LicenseChangePlanValidation ValidateO365LicenseChangePlan(int itemId, string[] actionsData)
        {
            return _office365LicensesController.ValidateO365LicenseChangePlan(itemId, actionsData);
        }

        public O365LicenseStatistics GetO365LicenseStatistics(int itemId)
        {
            return _office365LicensesController.GetO365LicenseStatistics(itemId);
        }

        public OrganizationLicenseReconciliation GetOrganizationLicenseReconciliation(int itemId)
        {
            return _office365LicensesController.GetOrganizationLicenseReconciliation(itemId);
        }

        public Task<OrganizationLicenseRowsPaged> GetOrganizationLicensesPaged(int itemId, string skuId, string offerId, bool onlyUnmatched, string cursor, int pageSize)
        {
            return _office365LicensesController.GetOrganizationLicensesPaged(itemId, skuId, offerId, onlyUnmatched, cursor, pageSize);
        }

        public LicenseMismatchOrganization[] GetLicenseMismatchesAcrossOrgs(int[] orgItemIds, bool includeMicrosoftCounts)
        {
            return _office365LicensesController.GetLicenseMismatchesAcrossOrgs(orgItemIds, includeMicrosoftCounts);
        }

        public ResultObject CleanUpO365LocalOnly(int itemId)
        {
            return _office365SyncController.CleanUpO365LocalOnly(itemId);
        }

        public ResultObject CreateOrUpdateAzureOMSWorkspace(int itemId, string resourceGroupName, string workspaceName, string azureLocation, int retentionInDays, string[] windowsEventLogNames, SkuNameEnum sku)
        {
            return _microsoftOnlineServicesController.CreateOrUpdateAzureOMSWorkspace(itemId, resourceGroupName, workspaceName, azureLocation, retentionInDays, windowsEventLogNames, sku);
        }

        public ResultObject RemoveAzureOMSWorkspace(int itemId, string resourceGroupName, string workspaceName)
        {
            return _microsoftOnlineServicesController.RemoveAzureOMSWorkspace(itemId, resourceGroupName, workspaceName);
        }

        public AzureOMSWorkspace GetAzureOMSWorkspace(int itemId)
        {
            return _microsoftOnlineServicesController.GetAzureOMSWorkspace(itemId);
        }

        public AzureOMSWorkspace[] GetAzureOMSWorkspaces(int itemId)
        {
            return _microsoftOnlineServicesController.GetAzureOMSWorkspaces(itemId);
        }

        public AzureActivityItem[] QueryAzureActivityAlerts(int itemId, string resourceGroupName, string workspaceName)
        {
            return _microsoftOnlineServicesController.QueryAzureActivityAlerts(itemId, resourceGroupName, workspaceName);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview GetM365BackupProtectionOverview(int itemId)
        {
            return _microsoftOnlineServicesController.GetM365BackupProtectionOverview(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview GetM365BackupProtectionOverviewWithUnits(int itemId)
        {
            return _microsoftOnlineServicesController.GetM365BackupProtectionOverviewWithUnits(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionUnitList GetM365BackupProtectionUnits(int itemId, string workloadName, string policyId)
        {
            return _microsoftOnlineServicesController.GetM365BackupProtectionUnits(itemId, workloadName, policyId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRegressionReport CheckM365BackupProtection(int itemId)
        {
            return _microsoftOnlineServicesController.CheckM365BackupProtection(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverResult RunM365BackupTakeover(int itemId, string authCode, string redirectUri, bool confirmTakeover, string subscriptionId, string resourceGroup, string region)
        {
            return _microsoftOnlineServicesController.RunM365BackupTakeover(itemId, authCode, redirectUri, confirmTakeover, subscriptionId, resourceGroup, region);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult CreateM365BackupPolicy(int itemId, string workloadName, string displayName, string[] resourceIds)
        {
            return _microsoftOnlineServicesController.CreateM365BackupPolicy(itemId, workloadName, displayName, resourceIds);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult UpdateM365BackupPolicyUnits(int itemId, string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds)
        {
            return _microsoftOnlineServicesController.UpdateM365BackupPolicyUnits(itemId, workloadName, policyId, addResourceIds, removeUnitIds);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult BulkProtectM365BackupUnits(int itemId, string workloadName, string policyId, string displayName, string[] resourceIds)
        {
            return _microsoftOnlineServicesController.BulkProtectM365BackupUnits(itemId, workloadName, policyId, displayName, resourceIds);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult GetM365BackupBulkJobStatus(int itemId, string workloadName, string policyId, string jobId)
        {
            return _microsoftOnlineServicesController.GetM365BackupBulkJobStatus(itemId, workloadName, policyId, jobId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult CreateM365BackupInclusionRule(int itemId, string workloadName, string policyId, string expression)
        {
            return _microsoftOnlineServicesController.CreateM365BackupInclusionRule(itemId, workloadName, policyId, expression);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult DeactivateM365BackupPolicy(int itemId, string workloadName, string policyId)
        {
            return _microsoftOnlineServicesController.DeactivateM365BackupPolicy(itemId, workloadName, policyId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult UpdateM365BackupInclusionRule(int itemId, string workloadName, string policyId, string ruleId, string expression)
        {
            return _microsoftOnlineServicesController.UpdateM365BackupInclusionRule(itemId, workloadName, policyId, ruleId, expression);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult DeleteM365BackupInclusionRule(int itemId, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion)
        {
            return _microsoftOnlineServicesController.DeleteM365BackupInclusionRule(itemId, workloadName, policyId, ruleId, unprotectEnrolledItems, confirmDeletion);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult RenameM365BackupPolicy(int itemId, string workloadName, string policyId, string displayName)
        {
            return _microsoftOnlineServicesController.RenameM365BackupPolicy(itemId, workloadName, policyId, displayName);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult DeleteM365BackupPolicy(int itemId, string workloadName, string policyId, bool confirmDeletion)
        {
            return _microsoftOnlineServicesController.DeleteM365BackupPolicy(itemId, workloadName, policyId, confirmDeletion);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult ActivateM365BackupPolicy(int itemId, string workloadName, string policyId)
        {
            return _microsoftOnlineServicesController.ActivateM365BackupPolicy(itemId, workloadName, policyId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPreflightResult CheckM365BackupPreflight(int itemId)
        {
            return _microsoftOnlineServicesController.CheckM365BackupPreflight(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverProgress GetM365BackupTakeoverProgress(int itemId)
        {
            return _microsoftOnlineServicesController.GetM365BackupTakeoverProgress(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult GetM365BackupBillingPolicies(int itemId)
        {
            return _microsoftOnlineServicesController.GetM365BackupBillingPolicies(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupSiteListResult GetM365BackupSites(int itemId)
        {
            return _microsoftOnlineServicesController.GetM365BackupSites(itemId);
        }

        public OrganizationSecurityGroup[] GetM365BackupDirectoryGroups(int itemId)
        {
            return _microsoftOnlineServicesController.GetM365BackupDirectoryGroups(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupNotificationEnrolmentResult EnrolM365BackupNotificationRecipient(int itemId, string authCode, string redirectUri, string email)
        {
            return _microsoftOnlineServicesController.EnrolM365BackupNotificationRecipient(itemId, authCode, redirectUri, email);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupTakeoverResult ResumeM365BackupTakeover(int itemId)
        {
            return _microsoftOnlineServicesController.ResumeM365BackupTakeover(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult ProvisionM365BackupBillingPolicy(int itemId, string subscriptionId, string resourceGroup, string region)
        {
            return _microsoftOnlineServicesController.ProvisionM365BackupBillingPolicy(itemId, subscriptionId, resourceGroup, region);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupOnboardingResult EnableM365BackupBillingService(int itemId)
        {
            return _microsoftOnlineServicesController.EnableM365BackupBillingService(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupOnboardingResult ReactivateM365BackupPolicies(int itemId)
        {
            return _microsoftOnlineServicesController.ReactivateM365BackupPolicies(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestorePointSearch SearchM365BackupRestorePoints(int itemId, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference)
        {
            return _microsoftOnlineServicesController.SearchM365BackupRestorePoints(itemId, protectionUnitIds, startDateTime, endDateTime, preference);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestorePointSearch BrowseM365BackupRestorePoints(int itemId, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression)
        {
            return _microsoftOnlineServicesController.BrowseM365BackupRestorePoints(itemId, protectionUnitId, startDateTime, endDateTime, queryExpression);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession StartM365BackupRestore(int itemId, string workloadName, string[] restorePointIds, string destinationType, bool activate)
        {
            return _microsoftOnlineServicesController.StartM365BackupRestore(itemId, workloadName, restorePointIds, destinationType, activate);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession StartM365BackupGranularRestore(int itemId, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate)
        {
            return _microsoftOnlineServicesController.StartM365BackupGranularRestore(itemId, workloadName, restorePointId, searchResponseId, destinationType, activate);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession GetM365BackupRestoreSession(int itemId, string workloadName, string restoreSessionId)
        {
            return _microsoftOnlineServicesController.GetM365BackupRestoreSession(itemId, workloadName, restoreSessionId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSessionList GetM365BackupRestoreSessions(int itemId)
        {
            return _microsoftOnlineServicesController.GetM365BackupRestoreSessions(itemId);
        }

        public BackupReportEvent[] GetM365BackupReportEvents(int itemId, DateTime start, DateTime end)
        {
            return _microsoftOnlineServicesController.GetM365BackupReportEvents(itemId, start, end);
        }

        public DataTable GetM365BackupReportObjectsByDate(int itemId, DateTime date, int? result)
        {
            return _microsoftOnlineServicesController.GetM365BackupReportObjectsByDate(itemId, date, result);
        }

        public List<MicrosoftProduct> GetMicrosoftProducts()
        {
            return _microsoftProductsController.GetMicrosoftProducts();
        }

        public List<MicrosoftProductServicePlan> GetProductServicePlans(string id)
        {
            return _microsoftProductsController.GetProductServicePlans(id);
        }

        public void ImportMicrosoftProductsFromInternet()
        {
            _microsoftProductsController.ImportMicrosoftProductsFromInternet();
        }

        public MosSubscription[] GetMosSubscriptions(int itemId)
        {
            return _office365LicensesController.GetMosSubscriptions(itemId);
        }

        public MosSubscription[] GetMosSubscriptionsSimplify(int itemId, bool activeSubscriptionsOnly)
        {
            return _office365LicensesController.GetMosSubscriptionsSimplify(itemId, activeSubscriptionsOnly);
        }

        public AzureOffer[] GetAzureOffers()
        {
            return _azureSubscriptionsController.GetAzureOffers();
        }

        public AzureOffer GetAzureOfferById(string offerId)
        {
            return _azureSubscriptionsController.GetAzureOfferById(offerId);
        }

        public ResultObject UpdateAzureOffer(AzureOffer offer, string offerIdBefore)
        {
            return _azureSubscriptionsController.UpdateAzureOffer(offer, offerIdBefore);
        }

        public byte[] GetO365OffersExcelData(O365OffersFilter filter)
        {
            return _office365LicensesController.GetO365OffersExcelData(filter);
        }

        public HostingPlanInfo[] GetHostingPlansForO365Offer(string offerId)
        {
            return _office365LicensesController.GetHostingPlansForO365Offer(offerId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer[] GetO365Offers()
        {
            return _office365LicensesController.GetO365Offers();
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365OfferLite[] GetO365OffersFiltered(string[] offerIds, string productId, string skuId, string tag, bool? forSale, bool? boundToAddon)
        {
            return _office365LicensesController.GetO365OffersFiltered(offerIds, productId, skuId, tag, forSale, boundToAddon);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer[] GetHostingPlanAddonsOffers()
        {
            return _office365LicensesController.GetHostingPlanAddonsOffers();
        }

        public void ImportSoftwareOffers(byte[] softwareCsvData)
        {
            _office365LicensesController.ImportSoftwareOffers(softwareCsvData);
        }

        public O365Offer[] GetO365OffersInUse()
        {
            return _office365LicensesController.GetO365OffersInUse();
        }

        public O365Offer[] GetO365OfferAddonsWithUsingQuotas(string offerId, int itemId)
        {
            return _office365LicensesController.GetO365OfferAddonsWithUsingQuotas(offerId, itemId);
        }

        public O365Offer GetO365OfferWithPrerequisiteOffers(string offerId, int itemId)
        {
            return _office365LicensesController.GetO365OfferWithPrerequisiteOffers(offerId, itemId);
        }

        public O365Offer GetO365OfferLiteData(string offerId)
        {
            return _office365LicensesController.GetO365OfferLiteData(offerId);
        }

        public O365Offer GetO365OfferWithAllPrerequisiteOffers(string offerId)
        {
            return _office365LicensesController.GetO365OfferWithAllPrerequisiteOffers(offerId);
        }

        public string[] ExcludeOfferAddonsAndNotAvailableIds(string[] offersIds)
        {
            return _office365LicensesController.ExcludeOfferAddonsAndNotAvailableIds(offersIds);
        }

        public O365Offer GetO365OfferById(string offerId)
        {
            return _office365LicensesController.GetO365OfferById(offerId);
        }

        public O365Offer GetO365OfferByIdWithPrices(string offerId)
        {
            return _office365LicensesController.GetO365OfferByIdWithPrices(offerId);
        }

        public ResultObject AddO365Offer(O365Offer offer)
        {
            return _office365LicensesController.AddO365Offer(offer);
        }

        public ResultObject UpdateO365Offer(O365Offer offer)
        {
            return _office365LicensesController.UpdateO365Offer(offer);
        }

        public ResultObject DeleteO365Offer(string offerId)
        {
            return _office365LicensesController.DeleteO365Offer(offerId);
        }

        public List<O365ResourceGroup> GetAllO365ResourceGroups()
        {
            return _office365LicensesController.GetAllO365ResourceGroups();
        }

        public List<O365ResourceGroup> GetO365OfferResourceGroups(string offerId)
        {
            return _office365LicensesController.GetO365OfferResourceGroups(offerId);
        }

        public void SaveO365ResourceGroups(string offerId, List<O365ResourceGroup> groups)
        {
            _office365LicensesController.SaveO365ResourceGroups(offerId, groups);
        }

        public bool CheckMosOfferResourceGroup(string resourceGroup, List<string> offerIds)
        {
            return _office365LicensesController.CheckMosOfferResourceGroup(resourceGroup, offerIds);
        }

        public Task<List<O365OneDriveInfo>> GetO365OneDrivesInfo(int itemId, string[] usersPrincipalNames)
        {
            return _microsoftOnlineServicesController.GetO365OneDrivesInfo(itemId, usersPrincipalNames);
        }

        public Task<OneDriveInfo> GetOneDriveInfo(int organizationItemId, string userPrincipalName)
        {
            return _microsoftOnlineServicesController.GetOneDriveInfo(organizationItemId, userPrincipalName);
        }

        public void RemoveOneDriveOwner(int itemId, string userPrincipalName, string ownerIdentity)
        {
            _microsoftOnlineServicesController.RemoveOneDriveOwner(itemId, userPrincipalName, ownerIdentity);
        }

        public void SetOneDriveNewOwner(int itemId, string userPrincipalName, string newOwnerIdentity)
        {
            _microsoftOnlineServicesController.SetOneDriveNewOwner(itemId, userPrincipalName, newOwnerIdentity);
        }

        public SiteUser[] GetOneDriveOwners(int itemId, string userPrincipalName)
        {
            return _microsoftOnlineServicesController.GetOneDriveOwners(itemId, userPrincipalName);
        }

        public string GetLinkToOneDrive(int itemId, string userPrincipalName)
        {
            return _microsoftOnlineServicesController.GetLinkToOneDrive(itemId, userPrincipalName);
        }

        public List<OrganizationUser> GetO365UserPrincipalNamesWithOneDriveLicenses(int itemId)
        {
            return _microsoftOnlineServicesController.GetO365UserPrincipalNamesWithOneDriveLicenses(itemId);
        }

        public EntraRoleAssignment[] GetRoleAssignmentInstances(int itemId, string userPrincipalId)
        {
            return _microsoftOnlineServicesController.GetRoleAssignmentInstances(itemId, userPrincipalId);
        }

        public EntraRoleAssignment[] GetRoleEligibilityInstances(int itemId, string userPrincipalId)
        {
            return _microsoftOnlineServicesController.GetRoleEligibilityInstances(itemId, userPrincipalId);
        }

        public void RemoveRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId)
        {
            _microsoftOnlineServicesController.RemoveRoleEligibility(itemId, userPrincipalId, roleDefinitionId);
        }

        public void CreateRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            _microsoftOnlineServicesController.CreateRoleEligibility(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        public void RemoveRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId)
        {
            _microsoftOnlineServicesController.RemoveRoleAssignment(itemId, userPrincipalId, roleDefinitionId);
        }

        public void ActivateEligibleRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            _microsoftOnlineServicesController.ActivateEligibleRoleAssignment(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        public DirectoryRole[] GetDirectoryRoleTemplates(int itemId)
        {
            return _microsoftOnlineServicesController.GetDirectoryRoleTemplates(itemId);
        }

        public EntraRoleAssignment[] GetExpiredRoleAssignments(int itemId, string userPrincipalId)
        {
            return _microsoftOnlineServicesController.GetExpiredRoleAssignments(itemId, userPrincipalId);
        }

        public void CreateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            _microsoftOnlineServicesController.CreateRoleAssignment(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        public void UpdateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            _microsoftOnlineServicesController.UpdateRoleAssignment(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        public void UpdateRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            _microsoftOnlineServicesController.UpdateRoleEligibility(itemId, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        public void ExtendRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime)
        {
            _microsoftOnlineServicesController.ExtendRoleAssignment(itemId, userPrincipalId, roleDefinitionId, justification, endDateTime);
        }

        public bool CheckAzurePremiumP2License(int itemId)
        {
            return _microsoftOnlineServicesController.CheckAzurePremiumP2License(itemId);
        }

        public PimEligibleEntraGroup[] GetPimEligibleGroupsForOrg(int itemId)
        {
            return _microsoftOnlineServicesController.GetPimEligibleGroupsForOrg(itemId);
        }

        public OrganizationSecurityGroup[] GetAllO365SecurityGroups(int itemId)
        {
            return _microsoftOnlineServicesController.GetAllO365SecurityGroups(itemId);
        }

        public void UpdatePimEligibleGroupsForOrg(int itemId, PimEligibleEntraGroup[] groups)
        {
            _microsoftOnlineServicesController.UpdatePimEligibleGroupsForOrg(itemId, groups);
        }

        public PimAuthorizationRequiredItem[] GetAuthorizationRequiredPimItems(int itemId, PimAccessItemType pimAccessItemType)
        {
            return _microsoftOnlineServicesController.GetAuthorizationRequiredPimItems(itemId, pimAccessItemType);
        }

        public void UpdateAuthorizationRequiredPimItems(int itemId, PimAuthorizationRequiredItem[] items)
        {
            _microsoftOnlineServicesController.UpdateAuthorizationRequiredPimItems(itemId, items);
        }

        public void CreateRiskTicketForOrganizationUser(int itemId, int accountId, string riskDescription)
        {
            _microsoftOnlineServicesController.CreateRiskTicketForOrganizationUser(itemId, accountId, riskDescription);
        }

        public bool OrganizationUserIsRisky(int itemId, int accountId)
        {
            return _microsoftOnlineServicesController.OrganizationUserIsRisky(itemId, accountId);
        }

        public int GetOrganizationUserRiskyTicketId(int itemId, int accountId)
        {
            return _microsoftOnlineServicesController.GetOrganizationUserRiskyTicketId(itemId, accountId);
        }

        public Dictionary<int, int> GetOrganizationUserRiskyTicketIds(int itemId, int[] accountIds)
        {
            return _microsoftOnlineServicesController.GetOrganizationUserRiskyTicketIds(itemId, accountIds);
        }

        public void CloseRiskTicketForOrganizationUser(int itemId, int accountId)
        {
            _microsoftOnlineServicesController.CloseRiskTicketForOrganizationUser(itemId, accountId);
        }

        public RiskyUser[] GetActiveRiskyUsers(RiskStatusFilter filter)
        {
            return _microsoftOnlineServicesController.GetActiveRiskyUsers(filter);
        }

        public UserAccountEnabled[] GetUsersAccountEnabled(int itemId, string[] userIds)
        {
            return _microsoftOnlineServicesController.GetUsersAccountEnabled(itemId, userIds);
        }

        public SecurityPolicy GetSecurityPolicy(int itemId, string subscriptionId, string tenantId)
        {
            return _microsoftOnlineServicesController.GetSecurityPolicy(itemId, subscriptionId, tenantId);
        }

        public void UpdateSecurityPolicySecurityContactEmails(int itemId, string subscriptionId, List<string> securityEmails, string tenantId)
        {
            _microsoftOnlineServicesController.UpdateSecurityPolicySecurityContactEmails(itemId, subscriptionId, securityEmails, tenantId);
        }

        public Task<TalleRex.Providers.Base.ResultObjects.TeamsUsersPagedResult> GetTeamsUsersPaged(int itemId, string filterColumn, string filter, string sortColumn, string sortDirection, int startRow, int count)
        {
            return _teamsController.GetTeamsUsersPaged(itemId, filterColumn, filter, sortColumn, sortDirection, startRow, count);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUser GetTeamsUserGeneralSettings(int itemId, int accountId)
        {
            return _teamsController.GetTeamsUserGeneralSettings(itemId, accountId);
        }

        public TalleRex.Providers.Base.ResultObjects.BoolResult SetTeamsUserGeneralSettings(int itemId, int accountId, TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan plan)
        {
            return _teamsController.SetTeamsUserGeneralSettings(itemId, accountId, plan);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan GetTeamsUserPlan(int planId)
        {
            return _teamsController.GetTeamsUserPlan(planId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan GetTeamsUserPlanWithGlobalSettings(int itemId)
        {
            return _teamsController.GetTeamsUserPlanWithGlobalSettings(itemId);
        }

        public List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan> GetTeamsUserPlans(int itemId, int customerId)
        {
            return _teamsController.GetTeamsUserPlans(itemId, customerId);
        }

        public int AddTeamsUserPlan(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan plan)
        {
            return _teamsController.AddTeamsUserPlan(plan);
        }

        public int UpdateTeamsUserPlan(TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan plan)
        {
            return _teamsController.UpdateTeamsUserPlan(plan);
        }

        public int DeleteTeamsUserPlan(int planId)
        {
            return _teamsController.DeleteTeamsUserPlan(planId);
        }

        public int SetOrganizationDefaultTeamsUserPlan(int itemId, int planId)
        {
            return _teamsController.SetOrganizationDefaultTeamsUserPlan(itemId, planId);
        }

        public Task<List<TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUser>> GetTeamsUsersByPlanId(int itemId, int planId)
        {
            return _teamsController.GetTeamsUsersByPlanId(itemId, planId);
        }

        public bool AssignTeamsUserPlanIfNeed(string offerId, int itemId, int accountId)
        {
            return _teamsController.AssignTeamsUserPlanIfNeed(offerId, itemId, accountId);
        }

        public TalleRex.Providers.Base.ResultObjects.BoolResult SetTeamsUserPlan(int itemId, int accountId, int planId)
        {
            return _teamsController.SetTeamsUserPlan(itemId, accountId, planId);
        }

        public TalleRex.Providers.Base.ResultObjects.BoolResult SetTeamsUserPlanMultiply(int itemId, int[] accountIds, int planId)
        {
            return _teamsController.SetTeamsUserPlanMultiply(itemId, accountIds, planId);
        }

        public string[] GetTeamsPstnUsagesAll()
        {
            return _teamsController.GetTeamsPstnUsagesAll();
        }

        public TalleRex.Providers.Base.ResultObjects.BoolResult CreateOrUpdateTeamsPolicies(int itemId, TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.TeamsUserPlan plan)
        {
            return _teamsController.CreateOrUpdateTeamsPolicies(itemId, plan);
        }

        public int RunAssignTeamsUserPlanTask(int userId, int itemId, int accountId, int sourcePlanId, int destinationPlanId, bool notChangeOrgWidePolicies)
        {
            return _teamsController.RunAssignTeamsUserPlanTask(userId, itemId, accountId, sourcePlanId, destinationPlanId, notChangeOrgWidePolicies);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RegenerateO365ApiClientCredential(int itemId)
        {
            return _microsoftOnlineServicesController.RegenerateO365ApiClientCredential(itemId);
        }

        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365RegisterNewApiClientResult O365RegisterNewApiClient(int itemId)
        {
            return _microsoftOnlineServicesController.O365RegisterNewApiClient(itemId);
        }

        public VerifiedIdCredentialInfo GetVerifiedIdStatus(int itemId, int accountId)
        {
            return _verifiedIdService.GetVerifiedIdStatus(itemId, accountId);
        }

        public void ResetVerifiedId(int itemId, int accountId)
        {
            _verifiedIdService.ResetVerifiedId(itemId, accountId);
        }

        public bool IsVerifiedIdConfigured(int itemId)
        {
            return _verifiedIdService.IsVerifiedIdConfigured(itemId);
        }
    

        public ResultObject AdjustTenantApplication(int itemId, string refreshToken)
        {
            return _microsoftOnlineServicesController.AdjustTenantApplication(itemId, refreshToken);
        }

        public Task<string> GetTenantAdminRefreshToken(int itemId, string tenantId, string authorizationCode, string redirectUri)
        {
            return _microsoftOnlineServicesController.GetTenantAdminRefreshToken(itemId, tenantId, authorizationCode, redirectUri);
        }

        public bool CheckApplicationExistence(int itemId)
        {
            return _microsoftOnlineServicesController.CheckApplicationExistence(itemId);
        }

        public void AddApplicationApiPermissions(int itemId, TenantAppPermissionsScope permissionsScope)
        {
            _microsoftOnlineServicesController.AddApplicationApiPermissions(itemId, permissionsScope);
        }

        public void AddApplicationApiPermissionsOnBehalfOfTenantAdmin(int itemId, TenantAppPermissionsScope permissionsScope, string tenantAdminRefreshToken)
        {
            _microsoftOnlineServicesController.AddApplicationApiPermissionsOnBehalfOfTenantAdmin(itemId, permissionsScope, tenantAdminRefreshToken);
        }

        public bool RemoveApplicationApiPermissions(int itemId)
        {
            return _microsoftOnlineServicesController.RemoveApplicationApiPermissions(itemId);
        }

        public bool RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin(int itemId, string tenantAdminRefreshToken)
        {
            return _microsoftOnlineServicesController.RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin(itemId, tenantAdminRefreshToken);
        }

        public void RegenerateApplicationCredentials(int itemId)
        {
            _microsoftOnlineServicesController.RegenerateApplicationCredentials(itemId);
        }

        public string[] GetMissingMailboxArchiveExportPermissions(int itemId)
        {
            return _microsoftOnlineServicesController.GetMissingMailboxArchiveExportPermissions(itemId);
        }

        public TenantAppPermissionsScope GetApiPermissionsScope(int itemId)
        {
            return _microsoftOnlineServicesController.GetApiPermissionsScope(itemId);
        }

        public TenantAppPermissionsScope GetApiPermissionsScopeOnBehalfOfTenantAdmin(int itemId, string tenantAdminRefreshToken)
        {
            return _microsoftOnlineServicesController.GetApiPermissionsScopeOnBehalfOfTenantAdmin(itemId, tenantAdminRefreshToken);
        }

        public void AssignRolesForTenantApplication(int itemId)
        {
            _microsoftOnlineServicesController.AssignRolesForTenantApplication(itemId);
        }

        public void AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(int itemId, string tenantAdminRefreshToken)
        {
            _microsoftOnlineServicesController.AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(itemId, tenantAdminRefreshToken);
        }

        public void DeleteRolesForTenantApplication(int itemId)
        {
            _microsoftOnlineServicesController.DeleteRolesForTenantApplication(itemId);
        }

        public void DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin(int itemId, string tenantAdminRefreshToken)
        {
            _microsoftOnlineServicesController.DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin(itemId, tenantAdminRefreshToken);
        }

        public Task<EmailAuthMethod> CreateEmailAuthMethod(int orgItemId, string userPrincipalName, string emailAddress)
        {
            return _entraAuthenticationController.CreateEmailAuthMethod(orgItemId, userPrincipalName, emailAddress);
        }

        public Task DeleteEmailAuthMethod(int orgItemId, string userPrincipalName, string emailMethodId)
        {
            return _entraAuthenticationController.DeleteEmailAuthMethod(orgItemId, userPrincipalName, emailMethodId);
        }

        public Task<PhoneAuthMethod> CreatePhoneAuthMethod(int orgItemId, string userPrincipalName, string phoneNumber, AuthPhoneType phoneType)
        {
            return _entraAuthenticationController.CreatePhoneAuthMethod(orgItemId, userPrincipalName, phoneNumber, phoneType);
        }

        public Task DeletePhoneAuthMethod(int orgItemId, string userPrincipalName, string phoneMethodId)
        {
            return _entraAuthenticationController.DeletePhoneAuthMethod(orgItemId, userPrincipalName, phoneMethodId);
        }

        public Task PhoneAuthMethodEnableSmsSignIn(int orgItemId, string userPrincipalName, string phoneMethodId)
        {
            return _entraAuthenticationController.PhoneAuthMethodEnableSmsSignIn(orgItemId, userPrincipalName, phoneMethodId);
        }

        public Task PhoneAuthMethodDisableSmsSignIn(int orgItemId, string userPrincipalName, string phoneMethodId)
        {
            return _entraAuthenticationController.PhoneAuthMethodDisableSmsSignIn(orgItemId, userPrincipalName, phoneMethodId);
        }

        public Task<TemporaryAccessPassAuthMethod> CreateTemporaryAccessPassAuthMethod(int orgItemId, string userPrincipalName, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
        {
            return _entraAuthenticationController.CreateTemporaryAccessPassAuthMethod(orgItemId, userPrincipalName, lifeTimeMinutes, isUsableOnce, startDateTime);
        }

        public Task DeleteTemporaryAccessPassAuthMethod(int orgItemId, string userPrincipalName, string temporaryAccessPassMethodId)
        {
            return _entraAuthenticationController.DeleteTemporaryAccessPassAuthMethod(orgItemId, userPrincipalName, temporaryAccessPassMethodId);
        }

        public Task DeleteFido2AuthMethod(int orgItemId, string userPrincipalName, string methodId)
        {
            return _entraAuthenticationController.DeleteFido2AuthMethod(orgItemId, userPrincipalName, methodId);
        }

        public Task DeleteMicrosoftAuthenticatorAuthMethod(int orgItemId, string userPrincipalName, string methodId)
        {
            return _entraAuthenticationController.DeleteMicrosoftAuthenticatorAuthMethod(orgItemId, userPrincipalName, methodId);
        }

        public Task DeleteSoftwareOathAuthMethod(int orgItemId, string userPrincipalName, string methodId)
        {
            return _entraAuthenticationController.DeleteSoftwareOathAuthMethod(orgItemId, userPrincipalName, methodId);
        }

        public Task DeleteWindowsHelloForBusinessAuthMethod(int orgItemId, string userPrincipalName, string methodId)
        {
            return _entraAuthenticationController.DeleteWindowsHelloForBusinessAuthMethod(orgItemId, userPrincipalName, methodId);
        }

        public ResultObject SynchronizeAadUsersAdditionalAttributes(int itemId, int accountId)
        {
            return _office365SyncController.SynchronizeAadUsersAdditionalAttributes(itemId, accountId);
        }

        public bool IsO365AccountWithOnPremiseSyncDisabled(int itemId, int accountId)
        {
            return _office365SyncController.IsO365AccountWithOnPremiseSyncDisabled(itemId, accountId);
        }

        public bool CheckExistenceActiveTaskForProcessLicenses(int itemId, string offerIdRegex)
        {
            return _office365LicensesController.CheckExistenceActiveTaskForProcessLicenses(itemId, offerIdRegex);
        }

        public bool CheckExistenceActiveScheduleTaskForProcessLicenses(int itemId, string offerIdRegex)
        {
            return _office365LicensesController.CheckExistenceActiveScheduleTaskForProcessLicenses(itemId, offerIdRegex);
        }

        public Task<bool> CheckDeltaLinkFailed(int orgItemId)
        {
            return _office365SyncController.CheckDeltaLinkFailed(orgItemId);
        }

        public Task ResetDeltaLink(int orgItemId)
        {
            return _office365SyncController.ResetDeltaLink(orgItemId);
        }

        public Task<bool> BeginTwoWayAuthentication(int orgItemId, int accountId)
        {
            return _entraAuthenticationController.BeginTwoWayAuthentication(orgItemId, accountId);
        }

        public Task<bool> CheckGetUserAuthenticatorMethod(int orgItemId, int accountId)
        {
            return _entraAuthenticationController.CheckGetUserAuthenticatorMethod(orgItemId, accountId);
        }

        public Task<UserVerificationInfo> LastVerificationSecondsAgo(int orgItemId, int accountId)
        {
            return _entraAuthenticationController.LastVerificationSecondsAgo(orgItemId, accountId);
        }

        public Task<Dictionary<int, UserVerificationInfo>> LastVerificationSecondsAgoBatch(int orgItemId, int[] accountIds)
        {
            return _entraAuthenticationController.LastVerificationSecondsAgoBatch(orgItemId, accountIds);
        }

        public IntResult SetUserSynchronizationWithO365(int itemId, int accountId, bool syncStatus)
        {
            return _office365SyncController.SetUserSynchronizationWithO365(itemId, accountId, syncStatus);
        }

        public IntResult RecreateO365Account(int itemId, int accountId)
        {
            return _office365SyncController.RecreateO365Account(itemId, accountId);
        }

        public ResultObject SetO365UserPassword(int itemId, int accountId, string password)
        {
            return _microsoftOnlineServicesController.SetO365UserPassword(itemId, accountId, password);
        }

        public int RunSyncUsersWithO365Task(int itemId, int[] accountIds, bool syncStatus)
        {
            return _office365SyncController.RunSyncUsersWithO365Task(itemId, accountIds, syncStatus);
        }

        public List<O365UserLicense> GetUserO365Licenses(int itemId, int accountId, bool useExtraData, bool withFullOfferPath)
        {
            return _office365LicensesController.GetUserO365Licenses(itemId, accountId, useExtraData, withFullOfferPath);
        }

        public Dictionary<int, O365UserLicense[]> GetUsersO365Licenses(int itemId, int[] accountIds, bool withFullOfferPath)
        {
            return _office365LicensesController.GetUsersO365Licenses(itemId, accountIds, withFullOfferPath);
        }

        public O365ResourceGroup[] GetOrgUsersO365ResourceGroups(int itemId)
        {
            return _office365LicensesController.GetOrgUsersO365ResourceGroups(itemId);
        }

        public ResultObject DeleteUserO365License(int itemId, int licenseId)
        {
            return _office365LicensesController.DeleteUserO365License(itemId, licenseId);
        }

        public ResultObject DeleteUserO365ExternalLicense(int itemId, int licenseId)
        {
            return _office365LicensesController.DeleteUserO365ExternalLicense(itemId, licenseId);
        }

        public ResultObject UpdateO365UserAttributes(OrganizationUser orgUser, int itemId, int accountId, string managerAccountName)
        {
            return _microsoftOnlineServicesController.UpdateO365UserAttributes(orgUser, itemId, accountId, managerAccountName);
        }

        public O365UserLicense GetUserO365LicenseById(int licenseId)
        {
            return _office365LicensesController.GetUserO365LicenseById(licenseId);
        }

        public ResultObject UpdateUserThumbnailPhoto(int itemId, int accountId, byte[] photo)
        {
            return _microsoftOnlineServicesController.UpdateUserThumbnailPhoto(itemId, accountId, photo);
        }

        public byte[] GetUserThumbnailPhoto(int itemId, int accountId)
        {
            return _microsoftOnlineServicesController.GetUserThumbnailPhoto(itemId, accountId);
        }

        public ResultObject UpdateAzureADUserMobilePhone(int itemId, int accountId, string mobilePhone)
        {
            return _microsoftOnlineServicesController.UpdateAzureADUserMobilePhone(itemId, accountId, mobilePhone);
        }

        public ResultObject ChangeUserO365License(O365UserLicense licenseToAdd, int licenseToRemoveId)
        {
            return _office365LicensesController.ChangeUserO365License(licenseToAdd, licenseToRemoveId);
        }

        public ResultObject UpdateUserO365Licenses(int itemId, int accountId, List<O365UserLicense> licenses)
        {
            return _office365LicensesController.UpdateUserO365Licenses(itemId, accountId, licenses);
        }

        public ResultObject SyncUserO365Licenses(int itemId, int accountId)
        {
            return _office365LicensesController.SyncUserO365Licenses(itemId, accountId);
        }

        public O365UserLicense[] GetLocalO365UserLicenses(int itemId, int accountId)
        {
            return _office365LicensesController.GetLocalO365UserLicenses(itemId, accountId);
        }

        public O365UserLicense[] GetRemoteO365UserLicenses(int itemId, int accountId)
        {
            return _office365LicensesController.GetRemoteO365UserLicenses(itemId, accountId);
        }

        public O365UserLicense[] GetRemoteO365UserLicensesByUpn(int itemId, string userPrincipalName)
        {
            return _office365LicensesController.GetRemoteO365UserLicensesByUpn(itemId, userPrincipalName);
        }

        public void SetUserO365Roles(int itemId, int accountId, O365UserRoles roles)
        {
            _microsoftOnlineServicesController.SetUserO365Roles(itemId, accountId, roles);
        }

        public O365UserRoles GetUserO365Roles(int itemId, int accountId)
        {
            return _microsoftOnlineServicesController.GetUserO365Roles(itemId, accountId);
        }

        public O365UserRolesResult SyncUserO365Roles(int itemId, int accountId)
        {
            return _microsoftOnlineServicesController.SyncUserO365Roles(itemId, accountId);
        }

        public List<ExchangeAccount> GetO365UsersForImport(int itemId)
        {
            return _office365SyncController.GetO365UsersForImport(itemId);
        }

        public Dictionary<string, string> GetAlternateEmailsForAllUsers(int itemId)
        {
            return _office365SyncController.GetAlternateEmailsForAllUsers(itemId);
        }

        public List<string> GetO365Users(int itemId, string tenantId)
        {
            return _office365SyncController.GetO365Users(itemId, tenantId);
        }

        public IntResult ImportO365Users(int itemId, List<ExchangeAccount> accounts, int locationId, int serviceLevelId, UserInfo selectedUser, bool forceResetPassword)
        {
            return _office365SyncController.ImportO365Users(itemId, accounts, locationId, serviceLevelId, selectedUser, forceResetPassword);
        }

        public int RunImportAADUsersTask(int itemId, List<ExchangeAccount> accounts, int locationId, int serviceLevelId, UserInfo selectedUser, bool forceResetPassword)
        {
            return _office365SyncController.RunImportAADUsersTask(itemId, accounts, locationId, serviceLevelId, selectedUser, forceResetPassword);
        }

        public void SetExternalEmail(int itemId, int accountId, string userPrincipalName, string primaryEmailAddress)
        {
            _microsoftOnlineServicesController.SetExternalEmail(itemId, accountId, userPrincipalName, primaryEmailAddress);
        }

        public bool O365UserHasMailbox(int itemId, string userPrincipalName)
        {
            return _microsoftOnlineServicesController.O365UserHasMailbox(itemId, userPrincipalName);
        }

        public void UpdateExchangeAccountAzureObjectId(int accountId, string azureObjectId)
        {
            _microsoftOnlineServicesController.UpdateExchangeAccountAzureObjectId(accountId, azureObjectId);
        }

        public void SetO365UserEnabling(int itemId, int accountId, bool enabled)
        {
            _microsoftOnlineServicesController.SetO365UserEnabling(itemId, accountId, enabled);
        }

        public void SetO365UserEnablingByUpn(int itemId, string userPrincipalName, string azureObjectId, bool enabled)
        {
            _microsoftOnlineServicesController.SetO365UserEnablingByUpn(itemId, userPrincipalName, azureObjectId, enabled);
        }

        public ChangeO365LicenseResultObject[] ChangeO365UsersLicenses(string[] actionsData, UserInfo selectedUser)
        {
            return _office365LicensesController.ChangeO365UsersLicenses(actionsData, selectedUser);
        }

        public int RunChangeO365LicensesTask(int itemId, string[] actionsData, UserInfo selectedUser)
        {
            return _office365LicensesController.RunChangeO365LicensesTask(itemId, actionsData, selectedUser);
        }

        public ChangeO365LicenseResultObject[] ChangeO365UsersServicePlans(string[] actionsData)
        {
            return _office365LicensesController.ChangeO365UsersServicePlans(actionsData);
        }

        public VerifiedIdCredentialInfo CreateVerifiedIdIssuanceRequest(int itemId, int accountId)
        {
            return _verifiedIdService.CreateVerifiedIdIssuanceRequest(itemId, accountId);
        }
    }
}
