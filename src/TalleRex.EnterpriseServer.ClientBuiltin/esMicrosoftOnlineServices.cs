/*
 * Exposes the online-services operations as task-returning methods, each forwarding its arguments
 * unchanged to the like-named method, minus the Async suffix, of one
 * esMicrosoftOnlineServicesController held in _base. Where the _base method is synchronous, the
 * call is wrapped in Task.Run so the blocking work runs on a thread-pool thread and the caller can
 * await it. Where the _base method already returns something awaitable, it is awaited directly
 * with no extra thread hop. The constructor builds that controller once, so all calls on one
 * instance share it. Nothing here adds validation, caching, retries or cancellation, and
 * exceptions from _base reach the caller when the task is awaited.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Models;
using Microsoft.Extensions.Options;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
	public partial class esMicrosoftOnlineServices
	{
		/// <summary>
		/// The one controller that does the real work; it is assigned only in the constructor, so
		/// any state it keeps lives as long as this wrapper.
		/// </summary>
		private readonly esMicrosoftOnlineServicesController _base;
		/// <summary>
		/// Keeps none of the nineteen injected dependencies itself; they are handed straight on, in
		/// the same order, to the wrapped controller.
		/// </summary>
		public esMicrosoftOnlineServices(IOptions<AppSettings> options, IMicrosoftOnlineServicesController microsoftOnlineServicesController, IAzureSubscriptionsController azureSubscriptionsController, IOffice365LicensesController office365LicensesController, IAzureAlertsController azureAlertsController, IAzureChartsController azureChartsController, IGuestUsersController guestUsersController, IMicrosoftCloudAgreementController microsoftCloudAgreementController, IOffice365SyncController office365SyncController, ITeamsController teamsController, IAzureInformationProtectionController azureInformationProtectionController, IMicrosoftProductsController microsoftProductsController, IEntraAuthenticationController entraAuthenticationController, IAzurePlanSubscriptionsController azurePlanSubscriptionsController, IAzureApplicationsController azureApplicationsController, IAzureAppConsentApprovalController azureAppConsentApprovalController, IVerifiedIdService verifiedIdService, SecurityContext securityContext, IOffice365DomainsController office365DomainsController)
		{
			// Built here from the arguments rather than received ready-made, so each wrapper
			// instance owns its own controller.
			_base = new esMicrosoftOnlineServicesController(options, microsoftOnlineServicesController, azureSubscriptionsController, office365LicensesController, azureAlertsController, azureChartsController, guestUsersController, microsoftCloudAgreementController, office365SyncController, teamsController, azureInformationProtectionController, microsoftProductsController, entraAuthenticationController, azurePlanSubscriptionsController, azureApplicationsController, azureAppConsentApprovalController, verifiedIdService, securityContext, office365DomainsController);
		}

		#region Azure AD Domain Services

		public async Task<AzureResource> GetAzureADDomainServiceAsync(int itemId)
		{
			// Task.Run moves the synchronous lookup onto a thread-pool thread; awaiting it here
			// rethrows any exception from _base to the caller instead of leaving it inside a task
			// nobody observes.
			return await Task.Run(() => { return _base.GetAzureADDomainService(itemId); });
		}

		public async Task<ResultObject> RemoveAzureADDomainServiceAsync(int itemId, bool removeVirtualNetwotkAndResourceGroup)
		{
			// The flag passes through untouched, so whether the network and resource group are
			// also removed is decided entirely by _base.
			return await Task.Run(() => { return _base.RemoveAzureADDomainService(itemId, removeVirtualNetwotkAndResourceGroup); });
		}

		public async Task<AzureLocation[]> GetAzureDomainServiceLocationsAsync(int itemId)
		{
			return await Task.Run(() => { return _base.GetAzureDomainServiceLocations(itemId); });
		}

		/// <summary>
		/// Both strings reach _base exactly as given, including null or empty, because nothing in
		/// this wrapper checks them.
		/// </summary>
		public async Task<AzureLocation[]> GetAzureLocationsAsync(int itemId, string providerNameSpace, string resourceTypeName)
		{
			return await Task.Run(() => { return _base.GetAzureLocations(itemId, providerNameSpace, resourceTypeName); });
		}

		public async Task<AzureResourceGroup[]> GetAzureResourceGroupsAsync(int itemId)
		{
			return await Task.Run(() => { return _base.GetAzureResourceGroups(itemId); });
		}

		public async Task<AzureVirtualNetwork[]> GetAzureVirtualNetworksAsync(int itemId, string resourceGroupName)
		{
			return await Task.Run(() => { return _base.GetAzureVirtualNetworks(itemId, resourceGroupName); });
		}

		/// <summary>
		/// The address-space and subnet strings are forwarded without parsing, so any checking of
		/// the ranges happens, if anywhere, in _base; the returned int is whatever _base produces.
		/// </summary>
		public async Task<int> RunAzureADDomainServiceCreateTaskAsync(int itemId, string azureLocation, string managedDomain, string resourceGroupName, string virtualNetworkName, string virtualNetworkAddressSpace, string domainServiceSubnetName, string domainServiceSubnetAddressRange, string workloadSubnetAddressRange)
		{
			return await Task.Run(() => { return _base.RunAzureADDomainServiceCreateTask(itemId, azureLocation, managedDomain, resourceGroupName, virtualNetworkName, virtualNetworkAddressSpace, domainServiceSubnetName, domainServiceSubnetAddressRange, workloadSubnetAddressRange); });
		}

		public async Task<int> RunAzureADDomainServiceRemoveTaskAsync(int itemId, string managedDomain, bool removeVirtualNetwotkAndResourceGroup)
		{
			return await Task.Run(() => { return _base.RunAzureADDomainServiceRemoveTask(itemId, managedDomain, removeVirtualNetwotkAndResourceGroup); });
		}

		#endregion Azure AD Domain Services

		#region Admin Relationships (GDAP)

		/// <summary>
		/// The three flags narrow the result only as far as _base applies them; this wrapper does
		/// not filter or copy the returned array.
		/// </summary>
		public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationshipsAsync(bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
		{
			return await Task.Run(() => { return _base.GetDelegatedAdminRelationships(onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive); });
		}

		public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationshipsForOrgExtAsync(int itemId, bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
		{
			return await Task.Run(() => { return _base.GetDelegatedAdminRelationshipsForOrgExt(itemId, onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive); });
		}

		public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationshipsForOrgAsync(int itemId)
		{
			return await Task.Run(() => { return _base.GetDelegatedAdminRelationshipsForOrg(itemId); });
		}

		public async Task<DelegatedAdminRelationship> CreateDelegatedAdminRelationshipAsync(int itemId, string policyName)
		{
			return await Task.Run(() => { return _base.CreateDelegatedAdminRelationship(itemId, policyName); });
		}

		/// <summary>
		/// No value comes back; completion of the awaited task is the only success signal, and a
		/// failure in _base surfaces as an exception on await.
		/// </summary>
		public async Task CreateAdminRelationshipAccessAssignmentsAsync(int itemId, DelegatedAdminRelationship relationship)
		{
			await Task.Run(() => { _base.CreateAdminRelationshipAccessAssignments(itemId, relationship);});
		}

		public async Task CreateAdminRelationshipTerminateRequestAsync(string relationshipId)
		{
			await Task.Run(() => { _base.CreateAdminRelationshipTerminateRequest(relationshipId); });
		}

		public async Task CreateAdminRelationshipApprovalRequestAsync(string relationshipId)
		{
			await Task.Run(() => { _base.CreateAdminRelationshipApprovalRequest(relationshipId); });
		}

		public async Task DeleteDelegatedAdminRelationshipAsync(int itemId, DelegatedAdminRelationship delegatedAdminRelationship)
		{
			await Task.Run(() => { _base.DeleteDelegatedAdminRelationship(itemId, delegatedAdminRelationship); });
		}

		public async Task DeleteAccessAssignmentsAsync(int itemId, string adminRelationshipId)
		{
			await Task.Run(() => { _base.DeleteAccessAssignments(itemId, adminRelationshipId); });
		}

		public async Task<DirectoryRole[]> GetDirectoryRolesAsync()
		{
			return await Task.Run(() => { return _base.GetDirectoryRoles(); });
		}

		public async Task<AccessAssignment[]> GetAccessAssignmentsAsync(string adminRelationshipId)
		{
			return await Task.Run(() => { return _base.GetAccessAssignments(adminRelationshipId); });
		}

		public async Task SendAdminRelationshipInvitationAsync(int itemId, string adminRelationshipId)
		{
			await Task.Run(() => { _base.SendAdminRelationshipInvitation(itemId, adminRelationshipId); });
		}

		/// <summary>
		/// Same forwarding as SendAdminRelationshipInvitationAsync, with the portal address and
		/// passwordId also handed on as received.
		/// </summary>
		public async Task SendAdminRelationshipInvitationExtraAsync(int itemId, string adminRelationshipId, Uri basePortalUrl, int passwordId)
		{
			await Task.Run(() => { _base.SendAdminRelationshipInvitationExtra(itemId, adminRelationshipId, basePortalUrl, passwordId); });
		}

		/// <summary>
		/// Like the other Check and Exists calls in this region, a synchronous boolean test in
		/// _base, wrapped so callers can await it.
		/// </summary>
		public async Task<bool> PolicyMatchRelationshipExistsAsync(int itemId)
		{
			return await Task.Run(() => { return _base.PolicyMatchRelationshipExists(itemId); });
		}

		public async Task<bool> CheckPolicyMatchForAdminRelationshipAsync(DelegatedAdminRelationship relationship)
		{
			return await Task.Run(() => { return _base.CheckPolicyMatchForAdminRelationship(relationship); });
		}

		public async Task<bool> RelationshipWithPolicyMatchRolesExistsAsync(int itemId)
		{
			return await Task.Run(() => { return _base.RelationshipWithPolicyMatchRolesExists(itemId); });
		}

		public async Task<bool> CheckPolicyMatchForAdminRelationshipAccessAssignmentsAsync(DelegatedAdminRelationship relationship)
		{
			return await Task.Run(() => { return _base.CheckPolicyMatchForAdminRelationshipAccessAssignments(relationship); });
		}

		public async Task<string[]> GetGdapPolicyNamesAsync()
		{
			return await Task.Run(() => { return _base.GetGdapPolicyNames(); });
		}

		#endregion

		#region Azure Information Protection API

		/// <summary>
		/// Reports whatever _base says about a stored token; the separate check below goes through
		/// its own _base method.
		/// </summary>
		public async Task<bool> HasAipRefreshTokenAsync()
		{
			return await Task.Run(() => { return _base.HasAipRefreshToken(); });
		}

		/// <summary>
		/// The account name and token go straight to _base; this wrapper neither stores, trims nor
		/// logs them.
		/// </summary>
		public async Task SaveAipRefreshTokenAsync(string accountName, string refreshToken)
		{
			await Task.Run(() => { _base.SaveAipRefreshToken(accountName, refreshToken); });
		}

		public async Task<bool> CheckAipRefreshTokenAsync()
		{
			return await Task.Run(() => { return _base.CheckAipRefreshToken(); });
		}

		/// <summary>
		/// The order is secret first, then clientId, matching _base; swapping the two would still
		/// compile because both are strings.
		/// </summary>
		public async Task SaveAipClientSecretAsync(string secret, string clientId)
		{
			await Task.Run(() => { _base.SaveAipClientSecret(secret, clientId); });
		}

		public async Task<bool> HasAipClientSecretAsync()
		{
			return await Task.Run(() => { return _base.HasAipClientSecret(); });
		}

		/// <summary>
		/// Unlike its neighbours, this awaits _base directly, because CompleteAipAuthorization
		/// already returns an awaitable bool, so no Task.Run is used.
		/// </summary>
		public async Task<bool> CompleteAipAuthorizationAsync(string authorizationCode, string redirectUri)
		{
			return await _base.CompleteAipAuthorization(authorizationCode, redirectUri);
		}

		/// <summary>
		/// userId is forwarded as given; the returned labels are not filtered here.
		/// </summary>
		public async Task<AipLabel[]> GetSensitivityLabelsAsync(int userId)
		{
			return await Task.Run(() => { return _base.GetSensitivityLabels(userId); });
		}

		#endregion

		#region Azure Application Consent Approvals

		/// <summary>
		/// Awaited directly like the other paged queries here; the paging values and the search and
		/// ordering strings pass through unchecked, so zero or negative page values are left to
		/// _base.
		/// </summary>
		public async Task<PagedData<AzureAppConsentApprovalRequestInfo>> GetPendingConsentApprovalsPagedAsync(int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
		{
			return await _base.GetPendingConsentApprovalsPaged(pageSize, pageIndex, searchColumn, searchInput, orderBy);
		}

		public async Task<AzureAppConsentApprovalRequestInfo> GetConsentApprovalAsync(int id)
		{
			return await _base.GetConsentApproval(id);
		}

		/// <summary>
		/// Runs synchronously in _base, hence Task.Run, while the two consent reads above are
		/// awaited directly.
		/// </summary>
		public async Task<bool> CanApproveConsentAsync(int requestId, int userId)
		{
			return await Task.Run(() => { return _base.CanApproveConsent(requestId, userId); });
		}

		/// <summary>
		/// Approve and Deny differ only in which _base method they reach; both forward the deciding
		/// user and comment unchanged.
		/// </summary>
		public async Task ApproveConsentAsync(int requestId, int decidingUserId, string comment)
		{
			await Task.Run(() => { _base.ApproveConsent(requestId, decidingUserId, comment); });
		}

		public async Task DenyConsentAsync(int requestId, int decidingUserId, string comment)
		{
			await Task.Run(() => { _base.DenyConsent(requestId, decidingUserId, comment); });
		}

		#endregion

		#region Azure Application Groups

		/// <summary>
		/// Most calls in this region await _base directly, because those methods already return
		/// tasks; only the two report-file calls at its end use Task.Run.
		/// </summary>
		public async Task<PagedData<AzureApplicationGroupInfo>> GetApplicationGroupsPagedAsync(int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
		{
			return await _base.GetApplicationGroupsPaged(pageSize, pageIndex, searchColumn, searchInput, orderBy);
		}

		public async Task<AzureApplicationGroupInfo> GetApplicationGroupAsync(int id)
		{
			return await _base.GetApplicationGroup(id);
		}

		/// <summary>
		/// When applicationIds is omitted it stays null and is forwarded as null, not as an empty
		/// array; the new group's int comes back from _base.
		/// </summary>
		public async Task<int> CreateApplicationGroupAsync(AzureApplicationGroupInfo info, int[] applicationIds = null)
		{
			return await _base.CreateApplicationGroup(info, applicationIds);
		}

		/// <summary>
		/// Same null default for applicationIds as CreateApplicationGroupAsync, forwarded the same
		/// way.
		/// </summary>
		public async Task UpdateApplicationGroupAsync(AzureApplicationGroupInfo info, int[] applicationIds = null)
		{
			await _base.UpdateApplicationGroup(info, applicationIds);
		}

		public async Task DeleteApplicationGroupAsync(int id)
		{
			await _base.DeleteApplicationGroup(id);
		}

		/// <summary>
		/// excludeGroupId may be null and excludeApplicationIds defaults to null; both go to _base
		/// as they are, along with filter and the paging arguments.
		/// </summary>
		public async Task<PagedData<AzureApplicationCatalogInfo>> GetApplicationCatalogPagedAsync(int? excludeGroupId, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy, string filter, int[] excludeApplicationIds = null)
		{
			return await _base.GetApplicationCatalogPaged(excludeGroupId, pageSize, pageIndex, searchColumn, searchInput, orderBy, filter, excludeApplicationIds);
		}

		/// <summary>
		/// riskLevel is a plain int with no range check in this wrapper.
		/// </summary>
		public async Task SetApplicationRiskLevelAsync(int applicationId, int riskLevel)
		{
			await _base.SetApplicationRiskLevel(applicationId, riskLevel);
		}

		public async Task<AzureApplicationCustomerInfo[]> GetApplicationCustomersAsync(int applicationId)
		{
			return await _base.GetApplicationCustomers(applicationId);
		}

		public async Task<AzureApplicationGroupInfo[]> GetAllApplicationGroupsAsync()
		{
			return await _base.GetAllApplicationGroups();
		}

		/// <summary>
		/// groupIds is forwarded as given; what a null or empty array means is decided by _base.
		/// </summary>
		public async Task SetApplicationGroupsAsync(int applicationId, int[] groupIds)
		{
			await _base.SetApplicationGroups(applicationId, groupIds);
		}

		public async Task<PagedData<AzureApplicationTenantLinkInfo>> GetOrganizationApplicationsPagedAsync(int orgItemId, int pageSize, int pageIndex, string searchColumn, string searchInput, string orderBy)
		{
			return await _base.GetOrganizationApplicationsPaged(orgItemId, pageSize, pageIndex, searchColumn, searchInput, orderBy);
		}

		/// <summary>
		/// status is a plain int; no mapping to named values happens here.
		/// </summary>
		public async Task SetApplicationLinkStatusAsync(int linkId, int status)
		{
			await _base.SetApplicationLinkStatus(linkId, status);
		}

		public async Task SetApplicationLinkJustificationAsync(int linkId, string justification)
		{
			await _base.SetApplicationLinkJustification(linkId, justification);
		}

		public async Task<AzureAppDashboardInfo> GetAppDashboardAsync()
		{
			return await _base.GetAppDashboard();
		}

		/// <summary>
		/// The report bytes are produced synchronously by _base, so this call and the organisation
		/// variant below use Task.Run, while the dashboard call above is awaited directly.
		/// </summary>
		public async Task<byte[]> GetAzureAppsReportFileAsync()
		{
			return await Task.Run(() => { return _base.GetAzureAppsReportFile(); });
		}

		public async Task<byte[]> GetOrganizationAzureAppsReportFileAsync(int orgItemId)
		{
			return await Task.Run(() => { return _base.GetOrganizationAzureAppsReportFile(orgItemId); });
		}

		#endregion

		#region Azure Alerts

		public async Task<AlertTemplate[]> GetAzureAlertTemplatesAsync(int userId)
		{
			// The only method that reshapes a result: after the await, the collection from _base
			// is turned into a new array with ToArray, so a null result from _base would throw
			// here instead of reaching the caller.
			return (await Task.Run(() => { return _base.GetAzureAlertTemplates(userId); })).ToArray();
		}

		public async Task<AlertTemplate> GetAzureAlertTemplateAsync(int id)
		{
			return await Task.Run(() => { return _base.GetAzureAlertTemplate(id); });
		}

		/// <summary>
		/// Takes userId as well as id, unlike GetAzureAlertTemplateAsync, and passes both in that
		/// order.
		/// </summary>
		public async Task DeleteAzureAlertTemplateAsync(int userId, int id)
		{
			await Task.Run(() => { _base.DeleteAzureAlertTemplate(userId, id); });
		}

		public async Task<AlertTemplate> GetAzureAlertTemplateByNameAsync(int userId, string name)
		{
			return await Task.Run(() => { return _base.GetAzureAlertTemplateByName(userId, name); });
		}


		/// <summary>
		/// Each of the three typed template getters forwards id to its own _base method; this
		/// wrapper does not check that the id names a template of the matching kind.
		/// </summary>
		public async Task<ActivityLogAlertTemplate> GetAzureActivityLogAlertTemplateAsync(int id)
		{
			return await Task.Run(() => { return _base.GetAzureActivityLogAlertTemplate(id); });
		}

		public async Task<MetricAlertTemplate> GetAzureMetricAlertTemplateAsync(int id)
		{
			return await Task.Run(() => { return _base.GetAzureMetricAlertTemplate(id); });
		}

		public async Task<LogAlertActionTemplate> GetAzureLogAlertActionTemplateAsync(int id)
		{
			return await Task.Run(() => { return _base.GetAzureLogAlertActionTemplate(id); });
		}

		/// <summary>
		/// Paging here is by startRow and maximumRows rather than the pageSize and pageIndex used
		/// by the application queries; both are forwarded unchanged.
		/// </summary>
		public async Task<AzureAlertTemplatesPaged> GetAzureAlertTemplatesPagedAsync(int userId, int itemId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
		{
			return await Task.Run(() => { return _base.GetAzureAlertTemplatesPaged(userId, itemId, filterColumn, filterValue, sortColumn, startRow, maximumRows); });
		}

		/// <summary>
		/// onlyActiveUsers goes to _base as given; the PublishingResult is returned without change.
		/// </summary>
		public async Task<PublishingResult> CheckPublishingOfAzureAlertTemplateAsync(int userId, int itemId, int templateId, bool onlyActiveUsers)
		{
			return await Task.Run(() => { return _base.CheckPublishingOfAzureAlertTemplate(userId, itemId, templateId, onlyActiveUsers); });
		}

		public async Task<string[]> GetAllAzureResourcesTypesOfTenantsAsync(int userId, int itemId)
		{
			return await Task.Run(() => { return _base.GetAllAzureResourcesTypesOfTenants(userId, itemId); });
		}

		public async Task<string[]> GetAzureTenantsAsync(int userId)
		{
			return await Task.Run(() => { return _base.GetAzureTenants(userId); });
		}

		/// <summary>
		/// Fifteen positional arguments are forwarded in the same order; many are adjacent strings,
		/// so a reordering here or in _base would still compile and swap values such as category
		/// and operationName.
		/// </summary>
		public async Task<AlertTemplate> AddOrUpdateAzureActivityLogAlertTemplateAsync(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string resourceType, string name, string description, string emailAddresses, string savedSearchQuery, string savedSearchId, string category, string operationName, string eventLevel, string status, string caller)
		{
			return await Task.Run(() => { return _base.AddOrUpdateAzureActivityLogAlertTemplate(userId, templateId, enable, disablingAlertOnCustomerLevel, resourceType, name, description, emailAddresses, savedSearchQuery, savedSearchId, category, operationName, eventLevel, status, caller); });
		}

		/// <summary>
		/// severity is an int, and evaluationFrequency and windowSize are strings passed without
		/// parsing; metricCriterias goes to _base as the same array reference, so any change _base
		/// makes to its elements is visible to the caller.
		/// </summary>
		public async Task<AlertTemplate> AddOrUpdateAzureMetricAlertTemplateAsync(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string resourceType, string name, string description, string emailAddresses, string searchQuery, string savedSearchId, int severity, string evaluationFrequency, string windowSize, MetricCriteriaObject[] metricCriterias)
		{
			return await Task.Run(() => { return _base.AddOrUpdateAzureMetricAlertTemplate(userId, templateId, enable, disablingAlertOnCustomerLevel, resourceType, name, description, emailAddresses, searchQuery, savedSearchId, severity, evaluationFrequency, windowSize, metricCriterias); });
		}
		#endregion
	}
}
