/*
 * Exposes Microsoft Online operations as authorized POST actions: audit log queries, sign-in and
 * risk data, Teams user plans and apps, administrative units, conditional access, groups, Exchange
 * Online organization settings, Azure reservation permissions, diagnostic settings and network
 * resources. Each action forwards its bound arguments to an IMicrosoftOnlineServices provider and
 * passes back whatever the provider returns, with no checks of its own. Its only changes to data
 * are turning some sequences into arrays or lists. The provider is fetched through the Provider
 * property, which caches the first non-null result in _provider. Routes follow
 * [controller]/[action], so renaming a method changes its URL.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System.Collections.Generic;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Controllers.Providers
{
	[Authorize]
	[Route("[controller]/[action]")]
	public partial class MicrosoftOnlineServicesController : ApiControllerBase
	{
		/// <summary>
		/// Backing store for the Provider property; it stays null until an action first reads
		/// Provider.
		/// </summary>
		IMicrosoftOnlineServices _provider;

		/// <summary>
		/// Starts an audit log query. The caller gets the provider's returned query, not the posted
		/// object, so any values the provider fills in reach the caller. Reassigning the parameter
		/// has no effect beyond that.
		/// </summary>
		[HttpPost]
		public async Task<AuditLogQuery> CreateAuditLogQuery(string tenantId, AuditLogQuery auditLogQuery)
		{
			var result = await Provider.CreateAuditLogQuery(tenantId, auditLogQuery);
			auditLogQuery = result;
			return auditLogQuery;
		}

		/// <summary>
		/// Reads back a query created by CreateAuditLogQuery, using the queryId from that query.
		/// </summary>
		[HttpPost]
		public async Task<AuditLogQuery> GetAuditLogQuery(string tenantId, string queryId)
		{
			var result = await Provider.GetAuditLogQuery(tenantId, queryId);
			return result;
		}

		/// <summary>
		/// Returns all records of a query in one array. GetAuditLogRecordsPage is the paged
		/// alternative for the same queryId.
		/// </summary>
		[HttpPost]
		public async Task<AuditLogRecord[]> GetAuditLogRecords(string tenantId, string queryId)
		{
			var result = await Provider.GetAuditLogRecords(tenantId, queryId);
			return result;
		}

		/// <summary>
		/// Paged read of a query's records. pageSize and pageToken reach the provider as bound,
		/// with no range or format check here, so paging rules live in the provider.
		/// </summary>
		[HttpPost]
		public async Task<AuditLogRecordsPage> GetAuditLogRecordsPage(string tenantId, string queryId, int pageSize, string pageToken)
		{
			var result = await Provider.GetAuditLogRecordsPage(tenantId, queryId, pageSize, pageToken);
			return result;
		}

		/// <summary>
		/// Removes a query by id. The action returns no body, and any provider exception goes to
		/// the request pipeline.
		/// </summary>
		[HttpPost]
		public async Task DeleteAuditLogQuery(string tenantId, string queryId)
		{
			await Provider.DeleteAuditLogQuery(tenantId, queryId);
		}

		/// <summary>
		/// The start and end bounds are nullable and are forwarded as they are. A null bound gets
		/// no default here; the provider decides what an open range means.
		/// </summary>
		[HttpPost]
		public async Task<List<SignInLogModel>> GetSignInLogsBeta(string tenantId, string userPrincipalName, DateTimeOffset? startDateTime, DateTimeOffset? endDateTime)
		{
			var result = await Provider.GetSignInLogsBeta(tenantId, userPrincipalName, startDateTime, endDateTime);
			return result;
		}

		/// <summary>
		/// Tenant-wide counterpart of GetSignInLogsBeta, filtered by a query object and paged with
		/// the same pageSize and pageToken pattern as the audit log records.
		/// </summary>
		[HttpPost]
		public async Task<SignInLogsPage> GetTenantSignInLogsPage(string tenantId, TenantSignInLogQuery query, int pageSize, string pageToken)
		{
			return await Provider.GetTenantSignInLogsPage(tenantId, query, pageSize, pageToken);
		}

		/// <summary>
		/// days is not range-checked, so zero or negative values reach the provider unchanged.
		/// </summary>
		[HttpPost]
		public LegacyAuthSignInSummaryItem[] GetLegacyAuthSignInSummary(string tenantId, int days)
		{
			return Provider.GetLegacyAuthSignInSummary(tenantId, days);
		}

		/// <summary>
		/// Only hands the service provider to the base class. No provider is fetched here, so
		/// building the controller does not depend on IMicrosoftOnlineServices being available.
		/// </summary>
		public MicrosoftOnlineServicesController(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		/// <summary>
		/// The null-coalescing assignment fetches the provider on first use and reuses it
		/// afterwards. A null result is not cached, so the next read tries again.
		/// </summary>
		IMicrosoftOnlineServices Provider => _provider ?? (_provider = this.GetProvider<IMicrosoftOnlineServices>()); 
		
		[HttpPost]
		public bool UpdatePasswordResetPolicy(OrganizationO365Settings settings, PasswordResetPoliciesUpdateModel updateModel)
		{
			return Provider.UpdatePasswordResetPolicy(settings, updateModel);
		}

		[HttpPost]
		public UserSettingsModel GetUserSettingsModel(OrganizationO365Settings settings)
		{
			return Provider.GetUserSettingsModel(settings);
		}

		/// <summary>
		/// The return type is fully qualified because Microsoft.AspNetCore.Authorization, imported
		/// above, also declares an AuthorizationPolicy type. The short name would be ambiguous and
		/// would not compile.
		/// </summary>
		[HttpPost]
		public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.AuthorizationPolicy GetAuthorizationPolicy(OrganizationO365Settings settings)
		{
			return Provider.GetAuthorizationPolicy(settings);
		}

		/// <summary>
		/// Returns nothing. The caller learns of failure only through an exception, because no
		/// result object comes back.
		/// </summary>
		[HttpPost]
		public void UpdateAuthorizationPolicyUserConsent(
			OrganizationO365Settings settings,
			AuthorizationPolicyUserConsent userConsent)
		{
			Provider.UpdateAuthorizationPolicyUserConsent(settings, userConsent);
		}

		/// <summary>
		/// Check that pairs with InstallPowershellModule. A caller can skip installing when this
		/// returns true for the same name.
		/// </summary>
		[HttpPost]
		public bool IsPowershellModuleInstalled(string name)
		{
			return Provider.IsPowershellModuleInstalled(name);
		}

		/// <summary>
		/// Installs the named module through the provider. The controller does not check first
		/// whether it is already installed.
		/// </summary>
		[HttpPost]
		public void InstallPowershellModule(string name)
		{
			Provider.InstallPowershellModule(name);
		}

		[HttpPost]
		public LoginTenantBrandings GetLoginTenantBrandingsDefault(OrganizationO365Settings settings)
		{
			return Provider.GetLoginTenantBrandingsDefault(settings);
		}

		/// <summary>
		/// userIds narrows the risky users returned. A null or empty array is forwarded without
		/// change.
		/// </summary>
		[HttpPost]
		public RiskyUsersModel GetRiskyUsers(OrganizationO365Settings settings, string[] userIds)
		{
			return Provider.GetRiskyUsers(settings, userIds);
		}

        /// <summary>
        /// Unlike most actions here, id comes before tenantId, which matters to any caller that
        /// passes arguments by position.
        /// </summary>
        [HttpPost]
        public RiskyUserModel GetRiskyUser(
            string id,
            string tenantId)
        {
            return Provider.GetRiskyUser(id, tenantId);
        }

		[HttpPost]
		public UserAccountEnabled[] GetUsersAccountEnabled(
			OrganizationO365Settings settings,
			string[] userIds
			)
		{
			return Provider.GetUsersAccountEnabled(settings, userIds);
		}
		/// <summary>
		/// Awaits the provider, so the request completes only after the dismissal finishes or
		/// throws.
		/// </summary>
		[HttpPost]
		public async Task DismissRiskyUsers(OrganizationO365Settings settings, string[] userIds)
		{
			await Provider.DismissRiskyUsers(settings, userIds);
		}
		/// <summary>
		/// Every filter is forwarded unchanged, including null arrays and a null
		/// startWithinLastXDays. Any filtering or defaulting happens in the provider.
		/// </summary>
		[HttpPost]
		public RiskDetectionsModel GetRiskDetections(
			OrganizationO365Settings settings, 
			int? startWithinLastXDays, 
			string[] userIds, 
			string[] riskDetails, 
			string[] riskEventTypes, 
			string[] riskLevels, 
			string[] riskStates)
		{
			return Provider.GetRiskDetections(settings, startWithinLastXDays, userIds, riskDetails, riskEventTypes, riskLevels, riskStates);
		}

		[HttpPost]
        public async Task<RiskDetection> GetRiskyDetection(string id, string tenantId)
        {
            return await Provider.GetRiskyDetection(id, tenantId);
        }

		/// <summary>
		/// riskStates uses the AzureAD RiskySignInRiskState type, named in full. Like
		/// GetRiskDetections, it passes its filters straight through.
		/// </summary>
		[HttpPost]
		public RiskySignInsModel GetRiskySignIns(OrganizationO365Settings settings, int? startWithinLastXDays, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.RiskySignInRiskState[] riskStates, string[] userIds)
		{
			return Provider.GetRiskySignIns(settings, startWithinLastXDays, riskStates, userIds);
		}

		[HttpPost]
        public async Task<RiskySignIn> GetRiskySignIn(string id, string tenantId)
        {
            return await Provider.GetRiskySignIn(id, tenantId);
        }
		
		[HttpPost]
		public TeamsUser[] GetTeamsUsers(string tenantId)
		{
			return Provider.GetTeamsUsers(tenantId);
		}

		/// <summary>
		/// Returns an array even though it names a single user, so a lookup by userPrincipalName or
		/// objectId can yield several entries or none.
		/// </summary>
		[HttpPost]
		public TeamsUser[] GetTeamsUser(string tenantId, string userPrincipalName, string objectId)
		{
			return Provider.GetTeamsUser(tenantId, userPrincipalName, objectId);
		}

		[HttpPost]
		public TeamsUser GetTeamsUserGeneralSettings(string tenantId, string userPrincipalName, string azureObjectId)
		{
			return Provider.GetTeamsUserGeneralSettings(tenantId, userPrincipalName, azureObjectId);
		}

		/// <summary>
		/// The method name is also the route segment because of [action], so callers must use this
		/// spelling.
		/// </summary>
		[HttpPost]
		public TeamsUserPlan GeTeamsUserPlanWithGlobalSettings(string tenantId)
		{
			return Provider.GeTeamsUserPlanWithGlobalSettings(tenantId);
		}

		/// <summary>
		/// Applies a plan to one user, identified by both userPrincipalName and azureObjectId. The
		/// provider's BoolResult is returned as is.
		/// </summary>
		[HttpPost]
		public BoolResult SetTeamsUserPlan(string tenantId, string userPrincipalName, string azureObjectId, TeamsUserPlan plan)
		{
			return Provider.SetTeamsUserPlan(tenantId, userPrincipalName, azureObjectId, plan);
		}

		/// <summary>
		/// Bulk form of SetTeamsUserPlan. notChangeOrgWidePolicies is passed to the provider, which
		/// alone interprets it.
		/// </summary>
		[HttpPost]
		public BoolResult SetTeamsUserPlanForUsers(string tenantId, string[] userPrincipalNames, TeamsUserPlan plan, bool notChangeOrgWidePolicies)
		{
			return Provider.SetTeamsUserPlanForUsers(tenantId, userPrincipalNames, plan, notChangeOrgWidePolicies);
		}

		/// <summary>
		/// Another bulk form for the same plan and user list, without the org-wide policy flag.
		/// </summary>
		[HttpPost]
		public BoolResult SetTeamsUserPlanMultiply(string tenantId, string[] userPrincipalNames, TeamsUserPlan plan)
		{
			return Provider.SetTeamsUserPlanMultiply(tenantId, userPrincipalNames, plan);
		}

		[HttpPost]
		public TeamsAppInstallationStatus GetTeamsAppInstallationStatus(string tenantId, string teamsAppManifestId)
		{
			return Provider.GetTeamsAppInstallationStatus(tenantId, teamsAppManifestId);
		}

		[HttpPost]
		public BoolResult AddTeamsAppForUser(string tenantId, string azureObjectId, string teamsAppManifestId)
		{
			return Provider.AddTeamsAppForUser(tenantId, azureObjectId, teamsAppManifestId);
		}

		[HttpPost]
		public BoolResult AddOrUpdateTeamsAppConsentForUser(string tenantId, string azureObjectId, string teamsAppManifestExternalId)
		{
			return Provider.AddOrUpdateTeamsAppConsentForUser(tenantId, azureObjectId, teamsAppManifestExternalId);
		}

		[HttpPost]
		public BoolResult AddOrUpdateTeamsAppApplicationPermisionForOrganization(string tenantId, string teamsAppManifestExternalId)
		{
			return Provider.AddOrUpdateTeamsAppApplicationPermisionForOrganization(tenantId, teamsAppManifestExternalId);
		}

		/// <summary>
		/// Sends only the tenant and plan, with no user list, to the provider.
		/// </summary>
		[HttpPost]
		public BoolResult CreateOrUpdateTeamsPolicies(string tenantId, TeamsUserPlan plan)
		{
			return Provider.CreateOrUpdateTeamsPolicies(tenantId, plan);
		}

		[HttpPost]
		public MfaExpandedTenantModel GetMfaExpandedTenantModel(OrganizationO365Settings settings)
		{
			return Provider.GetMfaExpandedTenantModel(settings);

		}

		/// <summary>
		/// Takes Exchange Online credentials rather than O365 settings, as do the other Exchange
		/// organization actions below.
		/// </summary>
		[HttpPost]
		public void EnableOrganizationCustomizationIfNotYet(ExchangeOnlineCredentials credentials)
		{
			Provider.EnableOrganizationCustomizationIfNotYet(credentials);
		}

		[HttpPost]
		public SecurityDefaultsPolicy GetSecurityDefaultsPolicy(OrganizationO365Settings settings)
		{
			return Provider.GetSecurityDefaultsPolicy(settings);
		}

		/// <summary>
		/// ?.ToArray() turns the provider's sequence into an array before serialization, so any
		/// deferred enumeration runs inside this action. A null sequence is returned as null
		/// instead of throwing.
		/// </summary>
		[HttpPost]
		public AadAdministrativeUnit[] GetAllAdministrativeUnits(string tenantId)
		{
			return Provider.GetAllAdministrativeUnits(tenantId)?.ToArray();
		}

		[HttpPost]
		public AadAdministrativeUnit CreateAdministrativeUnit(string tenantId, AadAdministrativeUnit administrativeUnit)
		{
			return Provider.CreateAdministrativeUnit(tenantId, administrativeUnit);
		}

		[HttpPost]
		public void UpdateAdministrativeUnit(string tenantId, AadAdministrativeUnit administrativeUnit)
		{
			Provider.UpdateAdministrativeUnit(tenantId, administrativeUnit);
		}

		[HttpPost]
		public void DeleteAdministrativeUnit(string tenantId, string administrativeUnitId)
		{
			Provider.DeleteAdministrativeUnit(tenantId, administrativeUnitId);
		}

		[HttpPost]
		public string[] GetAdministrativeUnitUsers(string tenantId, string administrativeUnitId)
		{
			return Provider.GetAdministrativeUnitUsers(tenantId, administrativeUnitId);
		}

		[HttpPost]
		public void AddAdministrativeUnitMember(string tenantId, string administrativeUnitId, string userPrincipalName, string azureObjectId)
		{
			Provider.AddAdministrativeUnitMember(tenantId, administrativeUnitId, userPrincipalName, azureObjectId);
		}

		[HttpPost]
		public void RemoveMemberFromAdministrativeUnit(string tenantId, string administrativeUnitId, string userPrincipalName, string azureObjectId)
		{
			Provider.RemoveMemberFromAdministrativeUnit(tenantId, administrativeUnitId, userPrincipalName, azureObjectId);
		}

		/// <summary>
		/// Same null-preserving array conversion as GetAllAdministrativeUnits.
		/// </summary>
		[HttpPost]
		public AadConditionalAccessPolicy[] GetAllConditionalAccessPolicies(OrganizationO365Settings settings)
		{
			return Provider.GetAllConditionalAccessPolicies(settings)?.ToArray();
		}

		[HttpPost]
		public void AddConditionalAccessPolicy(OrganizationO365Settings settings, AadConditionalAccessPolicy policy)
		{
			Provider.AddConditionalAccessPolicy(settings, policy);
		}

		[HttpPost]
		public void DeleteConditionalAccessPolicy(OrganizationO365Settings settings, string policyId)
		{
			Provider.DeleteConditionalAccessPolicy(settings, policyId);
		}

		/// <summary>
		/// Excludes one user object id from a policy chosen by policyId; the policy itself is not
		/// returned.
		/// </summary>
		[HttpPost]
		public void ExcludeUserFromConditionalAccessPolicy(OrganizationO365Settings settings, string policyId, string userObjectId)
		{
			Provider.ExcludeUserFromConditionalAccessPolicy(settings, policyId, userObjectId);
		}
        
		[HttpPost]
		public bool IsServicePrincipalConsented(OrganizationO365Settings settings, string appId)
		{
			return Provider.IsServicePrincipalConsented(settings, appId);
		}

		[HttpPost]
		public void ProvisionWcdBulkEnrollmentConsent(OrganizationO365Settings settings)
		{
			Provider.ProvisionWcdBulkEnrollmentConsent(settings);
		}

		/// <summary>
		/// Returns the string the provider gives back. Whether an existing group is reused is
		/// decided by the provider, not here.
		/// </summary>
		[HttpPost]
		public string CreateO365SecurityGroupIfNotExists(OrganizationO365Settings settings, string displayName, string description, string mailNickName)
		{
			return Provider.CreateO365SecurityGroupIfNotExists(settings, displayName, description, mailNickName);
		}

		[HttpPost]
		public string CreateMicrosoft365Group(OrganizationO365Settings settings, string displayName, string description, string mailNickName, string[] ownersUserPrincipalNames)
		{
			return Provider.CreateMicrosoft365Group(settings, displayName, description, mailNickName, ownersUserPrincipalNames);
		}

		/// <summary>
		/// The group type is qualified with its Office365 namespace because that namespace is not
		/// imported.
		/// </summary>
		[HttpPost]
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.Microsoft365Group[] GetAllMicrosoft365Groups(OrganizationO365Settings settings)
		{
			return Provider.GetAllMicrosoft365Groups(settings)?.ToArray();
		}

		[HttpPost]
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.Microsoft365Group GetMicrosoft365Group(
			OrganizationO365Settings settings,
			string groupId
		)
		{
			return Provider.GetMicrosoft365Group(settings, groupId);
		}

		/// <summary>
		/// Can match several groups, because display names are not treated as unique here; null is
		/// preserved as in the other list actions.
		/// </summary>
		[HttpPost]
		public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.Microsoft365Group[] GetMicrosoft365GroupsByDisplayName(
			OrganizationO365Settings settings,
			string displayName
		)
		{
			return Provider.GetMicrosoft365GroupsByDisplayName(settings, displayName)?.ToArray();
		}

		[HttpPost]
		public void DeleteMicrosoft365Group(OrganizationO365Settings settings, string groupId)
		{
			Provider.DeleteMicrosoft365Group(settings, groupId);
		}

		[HttpPost]
		public void UpdateMicrosoft365Group(OrganizationO365Settings settings, string groupId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
		{
			Provider.UpdateMicrosoft365Group(settings, groupId, displayName, mailNickname, description, ownersUserPrincipalNames);
		}

		/// <summary>
		/// members?.ToList() copies the posted array into a new list for the provider's list
		/// parameter, and a null array stays null. throwOnNotFoundUser is forwarded unchanged.
		/// </summary>
		[HttpPost]
		public async Task SetO365GroupUsers(OrganizationO365Settings settings, string groupName, ExchangeAccount[] members, bool throwOnNotFoundUser)
		{
			await Provider.SetO365GroupUsersAsync(settings, groupName, members?.ToList(), throwOnNotFoundUser);
		}

		/// <summary>
		/// Works by group name and ExchangeAccount, while AddUserToMicrosoft365Group and
		/// AddMemberToGroup identify the group by id.
		/// </summary>
		[HttpPost]
		public void AddUserToO365GroupMember(OrganizationO365Settings settings, string groupName, ExchangeAccount member)
		{
			Provider.AddUserToO365GroupMember(settings, groupName, member);
		}

		[HttpPost]
		public void AddUserToMicrosoft365Group(OrganizationO365Settings settings, string groupId, string userPrincipalName)
		{
			Provider.AddUserToMicrosoft365Group(settings, groupId, userPrincipalName);
		}

		[HttpPost]
		public void AddMemberToGroup(OrganizationO365Settings settings, string groupId, string memberId)
		{
			Provider.AddMemberToGroup(settings, groupId, memberId);
		}

		[HttpPost]
		public void RemoveMemberFromGroup(OrganizationO365Settings settings, string groupId, string memberId)
		{
			Provider.RemoveMemberFromGroup(settings, groupId, memberId);
		}

		[HttpPost]
		public void RemoveMemberFromO365Group(OrganizationO365Settings settings, string groupName, ExchangeAccount member)
		{
			Provider.RemoveMemberFromO365Group(settings, groupName, member);
		}

		/// <summary>
		/// Null-preserving array conversion of the provider's result, as in the other list actions.
		/// </summary>
		[HttpPost]
		public ExchangeOnlineEmptyDistributionListModel[] GetEmptyDistributionLists(ExchangeOnlineCredentials credentials)
		{
			return Provider.GetEmptyDistributionLists(credentials)?.ToArray();
		}

		[HttpPost]
		public bool IsOrganizationModernAuthenticationEnabled(
			ExchangeOnlineCredentials credentials)
		{
			return Provider.IsOrganizationModernAuthenticationEnabled(credentials);
		}

		/// <summary>
		/// Setter paired with IsOrganizationModernAuthenticationEnabled for the same credentials.
		/// </summary>
		[HttpPost]
		public void SetOrganizationModernAuthentication(
			ExchangeOnlineCredentials credentials,
			bool modernAuthenticationEnabled)
		{
			Provider.SetOrganizationModernAuthentication(credentials, modernAuthenticationEnabled);
		}

		/// <summary>
		/// Tenant is typed as Guid here and in the two actions that follow, while other actions
		/// take it as a string.
		/// </summary>
		[HttpPost]
		public async Task<bool> IsAzureReservationPurchasePermissionExists(Guid tenantId)
		{
			return await Provider.IsAzureReservationPurchasePermissionExists(tenantId);
		}

		[HttpPost]
		public async Task CreateAzureReservationPurchasePermission(Guid tenantId)
		{
			await Provider.CreateAzureReservationPurchasePermission(tenantId);
		}


		[HttpPost]
		public async Task DeleteAzureReservationPurchasePermission(Guid tenantId)
		{
			await Provider.DeleteAzureReservationPurchasePermission(tenantId);
		}

		[HttpPost]
		public bool IsUnifiedAuditLogEnabled(ExchangeOnlineCredentials credentials)
		{
			return Provider.IsUnifiedAuditLogEnabled(credentials);
		}

		/// <summary>
		/// The request object is passed through unchanged, and the result is turned into an array,
		/// with null kept as null.
		/// </summary>
		[HttpPost]
		public ExchangeOnlineUnifiedAuditLog[] GetUnifiedAuditLogs(ExchangeOnlineCredentials credentials, GetUnifiedAuditLogsRequest request)
		{
			return Provider.GetUnifiedAuditLogs(credentials, request)?.ToArray();
		}

		[HttpPost]
		public DiagnosticSettingsModel[] GetDiagnosticSettings(
			OrganizationO365Settings o365Settings,
			string workspaceId)
		{
			return Provider.GetDiagnosticSettings(o365Settings, workspaceId);
		}

		/// <summary>
		/// Looks up one setting by workspaceId and name, the same pair DeleteDiagnosticSettings
		/// uses.
		/// </summary>
		[HttpPost]
		public DiagnosticSettingsModel GetDiagnosticSettingsByName(
			OrganizationO365Settings o365Settings,
			string workspaceId,  string name)
		{
			return Provider.GetDiagnosticSettingsByName(o365Settings, workspaceId, name);
		}

		/// <summary>
		/// The request object carries the setting's identifiers. The provider's stored model is
		/// returned so the caller sees the final state.
		/// </summary>
		[HttpPost]
		public DiagnosticSettingsModel CreateOrUpdateDiagnosticSettings(
			OrganizationO365Settings o365Settings,
			CreateOrUpdateDiagnosticSettingsRequest request)
		{
			return Provider.CreateOrUpdateDiagnosticSettings(o365Settings, request);
		}

		[HttpPost]
		public void DeleteDiagnosticSettings(
			OrganizationO365Settings o365Settings,
			string workspaceId, 
			string name)
		{
			Provider.DeleteDiagnosticSettings(o365Settings, workspaceId, name);
		}

		/// <summary>
		/// Returns the provider's array directly, with no null-preserving conversion, because it is
		/// already an array.
		/// </summary>
		[HttpPost]
		public AzureNetworkSecurityGroupItem[] GetNetworkSecurityGroups(
			OrganizationO365Settings o365Settings)
		{
			return Provider.GetNetworkSecurityGroups(o365Settings);
		}

		[HttpPost]
		public AzurePublicIpAddressItem[] GetPublicIpAddresses(OrganizationO365Settings o365Settings)
		{
			return Provider.GetPublicIpAddresses(o365Settings);
		}
	}
}
