/*
 * Makes Microsoft online service operations awaitable: MFA policy, data collection rules, Intune
 * devices and Autopilot, sensitivity labels, Office 365 customers and domains, eDiscovery, Entra
 * risk and app reports, sign-in logs and ESP profiles. Each method passes its arguments unchanged
 * and in the same order to one method on the _base field and returns that method's result, if
 * there is one. Some calls are wrapped in Task.Run, which starts the _base call on a thread-pool
 * thread instead of the caller's thread. The others await _base directly, so that call starts on
 * the caller's thread. A few list results are turned into arrays before they are returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public partial class esMicrosoftOnlineServices
    {
        public async Task UpdateSystemPreferredMfaPolicyAsync(int itemId, SystemPreferredMfaPolicy policy)
        {
            // The block body returns nothing, so Task.Run takes it as an action. The awaited task
            // finishes when the call to _base returns, and any exception that call throws is
            // rethrown at this await.
            await Task.Run(() => { _base.UpdateSystemPreferredMfaPolicy(itemId, policy); });
        }

        /// <summary>
        /// If _base returns null, the null is passed through. The nullable return type tells
        /// callers they must check for it.
        /// </summary>
        public async Task<DataCollectionRuleModel?> GetDataCollectionRuleAsync(int orgItemId, int workspaceId)
        {
            return await Task.Run(() => _base.GetDataCollectionRule(orgItemId, workspaceId));
        }

        /// <summary>
        /// This call is awaited directly rather than wrapped in Task.Run, so the _base method
        /// starts on the caller's thread. This method completes when the awaitable from _base
        /// completes, and any exception it throws is rethrown here.
        /// </summary>
        public async Task UpdateDataCollectionRuleAsync(DataCollectionRuleModel dataCollectionRule, string azureWorkspaceId, int orgItemId, string subscriptionId)
        {
            await _base.UpdateDataCollectionRule(dataCollectionRule, azureWorkspaceId, orgItemId, subscriptionId);
        }

        public async Task RemoveDataCollectionRuleAsync(string ruleName, string azureWorkspaceId, int orgItemId, string subscriptionId)
        {
            await _base.RemoveDataCollectionRule(ruleName, azureWorkspaceId, orgItemId, subscriptionId);
        }

        /// <summary>
        /// The rules array from _base is returned as is, without the ToArray step that some other
        /// list methods here use.
        /// </summary>
        public async Task<DataCollectionRuleModel[]> GetDataCollectionRulesAsync(int orgItemId, string azureWorkspaceId, string subscriptionId)
        {
            return await _base.GetDataCollectionRules(orgItemId, azureWorkspaceId, subscriptionId);
        }

        /// <summary>
        /// Only the device Guid is passed. A null response from _base is returned to the caller
        /// unchanged.
        /// </summary>
        public async Task<AssociateDataCollectionRuleResponse?> AssociateDataCollectionRuleAsync(Guid deviceGuid)
        {
            return await _base.AssociateDataCollectionRule(deviceGuid);
        }

        public async Task RemoveDataCollectionRuleAssociationAsync(Guid deviceGuid, string objectId)
        {
            await _base.RemoveDataCollectionRuleAssociation(deviceGuid, objectId);
        }

        public async Task<AuthMethod[]> GetUserAuthMethodsAsync(int orgItemId, string userPrincipalName)
        {
            return await _base.GetUserAuthMethods(orgItemId, userPrincipalName);
        }

        /// <summary>
        /// The friendly name and alias are passed without any check here, so empty strings reach
        /// _base as given. A null result is passed through.
        /// </summary>
        public async Task<NewCreatedSubscription?> CreateSubscriptionInAzurePlanAsync(int orgItemId, string subscriptionFriendlyName, string aliasForNewSubscription)
        {
            return await _base.CreateSubscriptionInAzurePlan(orgItemId, subscriptionFriendlyName, aliasForNewSubscription);
        }

        public async Task<CustomerSnapshotReportScoresModel> GetCustomerSnapshotReportDataAsync(int itemId)
        {
            return await Task.Run(() => _base.GetCustomerSnapshotReportData(itemId));
        }

        public async Task<CustomerSnapshotReportScoresModel> GetSecurityScoresForWidgetAsync(int itemId)
        {
            return await Task.Run(() => _base.GetSecurityScoresForWidget(itemId));
        }

        public async Task<QuotaValueInfo[]> GetPackageSoftwareQuotasAsync(int packageId)
        {
            return await Task.Run(() => _base.GetPackageSoftwareQuotas(packageId));
        }

        public async Task<QuotaValueInfo[]> GetPackageAddonSoftwareQuotasAsync(int packageAddonId)
        {
            return await Task.Run(() => _base.GetPackageAddonSoftwareQuotas(packageAddonId));
        }

        /// <summary>
        /// Both the package id and the org item id are passed, and a null count model from _base is
        /// returned as null.
        /// </summary>
        public async Task<IncidentsCountModel?> GetMicrosoftDefenderIncidentsCountAsync(int packageId, int orgItemId)
        {
            return await Task.Run(() => _base.GetMicrosoftDefenderIncidentsCount(packageId, orgItemId));
        }

        public async Task<bool> HasMicrosoftOnlineServiceAsync(int orgItemId)
        {
            return await Task.Run(() => _base.HasMicrosoftOnlineService(orgItemId));
        }

        /// <summary>
        /// orgItemId is optional. When the caller omits it, null is passed to _base. The returned
        /// string comes straight from _base.
        /// </summary>
        public async Task<string> SyncDeviceWithWindowsAutopilotAsync(Guid deviceGuid, int? orgItemId = null)
        {
            return await _base.SyncDeviceWithWindowsAutopilot(deviceGuid, orgItemId);
        }

        public async Task DeleteAutopilotDeviceAsync(Guid deviceGuid)
        {
            await _base.DeleteAutopilotDevice(deviceGuid);
        }

        /// <summary>
        /// The device-group methods from here on all await _base directly and return nothing. A
        /// failure therefore reaches the caller only as an exception at the await.
        /// </summary>
        public async Task DeleteDevicesGroupAsync(int orgItemId, int templateId)
        {
            await _base.DeleteDevicesGroup(orgItemId, templateId);
        }

        public async Task DeleteDeviceProfileGroupsAsync(int orgItemId, int templateId)
        {
            await _base.DeleteDeviceProfileGroups(orgItemId, templateId);
        }

        public async Task CreateDevicesGroupAsync(int orgItemId, int templateId)
        {
            await _base.CreateDevicesGroup(orgItemId, templateId);
        }

        public async Task EnableAutopatchDevicesGroupAsync(int orgItemId, int templateId)
        {
            await _base.EnableAutopatchDevicesGroup(orgItemId, templateId);
        }

        public async Task DisableAutopatchDevicesGroupAsync(int orgItemId, int templateId)
        {
            await _base.DisableAutopatchDevicesGroup(orgItemId, templateId);
        }

        /// <summary>
        /// The old name, new name and template name are passed without checks. Empty or identical
        /// names reach _base unchanged.
        /// </summary>
        public async Task RenameDevicesGroupAsync(int orgItemId, string oldGroupName, string newGroupName, string templateName)
        {
            await _base.RenameDevicesGroup(orgItemId, oldGroupName, newGroupName, templateName);
        }

        /// <summary>
        /// includeAssignments is passed as given. Any extra assignment data in the returned
        /// profiles depends entirely on how _base handles the flag.
        /// </summary>
        public async Task<IntuneWindowsAutopilotProfile[]> GetWindowsAutopilotProfilesAsync(int orgItemId, bool includeAssignments)
        {
            return await Task.Run(() => _base.GetWindowsAutopilotProfiles(orgItemId, includeAssignments));
        }

        public async Task<TenantSensitivityLabel[]> GetTenantSensitivityLabelsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantSensitivityLabels(itemId));
        }

        /// <summary>
        /// The lambda captures the labels array reference and does not copy it here. If the caller
        /// changes the array's elements before the returned task completes, _base may see the
        /// changed contents.
        /// </summary>
        public async Task<SensitivityLabelDeploymentResult> DeployDefaultSensitivityLabelsAsync(int itemId, SensitivityLabelDefinition[] labels, string policyName)
        {
            return await Task.Run(() => _base.DeployDefaultSensitivityLabels(itemId, labels, policyName));
        }

        /// <summary>
        /// The expectedLabelNames array is passed by reference in the same way. The result is the
        /// status object that _base builds.
        /// </summary>
        public async Task<SensitivityLabelComplianceStatus> CheckSensitivityLabelComplianceAsync(int itemId, string[] expectedLabelNames)
        {
            return await Task.Run(() => _base.CheckSensitivityLabelCompliance(itemId, expectedLabelNames));
        }

        /// <summary>
        /// The result is a BoolResult object rather than a plain bool, so callers read the answer
        /// from that object.
        /// </summary>
        public async Task<BoolResult> O365CustomerExistAsync(int itemId, Guid tenantId)
        {
            return await Task.Run(() => _base.O365CustomerExist(itemId, tenantId));
        }

        public async Task<O365CustomerCreateResult> O365CreateCustomerAsync(int itemId, O365CreateCustomer customerProfile)
        {
            return await Task.Run(() => _base.O365CreateCustomer(itemId, customerProfile));
        }

        /// <summary>
        /// Nothing is returned from the post-processing call. The task completes once _base
        /// returns, and callers learn of a failure only through an exception.
        /// </summary>
        public async Task CreateCustomerPostProcessingAsync(string emailForSendCustomerAgreement, int orgItemId, string portalAddress, int userId)
        {
            await Task.Run(() => _base.CreateCustomerPostProcessing(emailForSendCustomerAgreement, orgItemId, portalAddress, userId));
        }

        public async Task SendPartnerInvitationLetterAsync(int itemId)
        {
            await Task.Run(() => _base.SendPartnerInvitationLetter(itemId));
        }

        /// <summary>
        /// Callers must inspect the returned ResultObject for the outcome, because this method does
        /// not interpret it.
        /// </summary>
        public async Task<ResultObject> O365UpdateProfileAsync(int itemId, Guid tenantId, O365Profile profile)
        {
            return await Task.Run(() => _base.O365UpdateProfile(itemId, tenantId, profile));
        }

        public async Task<ProfileResult> O365GetProfileByTenantIdAsync(int itemId, Guid tenantId)
        {
            return await Task.Run(() => _base.O365GetProfileByTenantId(itemId, tenantId));
        }

        /// <summary>
        /// The domain methods take the org item id and a domainId. Their result objects are
        /// returned exactly as _base produced them, so callers read success or failure from those
        /// objects or from an exception.
        /// </summary>
        public async Task<O365DomainInfoResult> AddO365DomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.AddO365Domain(itemId, domainId));
        }

        public async Task<ResultObject> ChangeO365DomainTypeAsync(int itemId, int domainId, MosDomainTypes type)
        {
            return await Task.Run(() => _base.ChangeO365DomainType(itemId, domainId, type));
        }

        public async Task<O365DomainInfo> GetO365DomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.GetO365Domain(itemId, domainId));
        }

        /// <summary>
        /// Unlike the other domain lookups, this one is keyed by a tenant id string instead of an
        /// item id. ToArray turns the awaited collection into a new array, whatever collection type
        /// _base returned.
        /// </summary>
        public async Task<O365DomainInfo[]> GetO365AllTenantDomainsByTenantIdAsync(string tenantId)
        {
            return (await Task.Run(() => _base.GetO365AllTenantDomainsByTenantId(tenantId))).ToArray();
        }

        public async Task<O365DomainInfo> GetO365DefaultDomainAsync(int itemId)
        {
            return await Task.Run(() => _base.GetO365DefaultDomain(itemId));
        }

        /// <summary>
        /// The DNS records from _base go through ToArray, so the caller always receives an array.
        /// </summary>
        public async Task<DnsRecord[]> GetO365DomainDnsRecordsAsync(int itemId, int domainId)
        {
            return (await Task.Run(() => _base.GetO365DomainDnsRecords(itemId, domainId))).ToArray();
        }

        public async Task<O365DomainVerificationDns> GetO365DomainVerificationDnsAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.GetO365DomainVerificationDns(itemId, domainId));
        }

        public async Task<ResultObject> VerifyO365DomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.VerifyO365Domain(itemId, domainId));
        }

        public async Task<IList<O365DomainDependencyInfo>> GetO365DomainDependenciesAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.GetO365DomainDependencies(itemId, domainId));
        }

        public async Task<ResultObject> RemoveO365DomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.RemoveO365Domain(itemId, domainId));
        }

        public async Task<ResultObject> SyncOrgDomainsWithO365DomainsAsync(int itemId)
        {
            return await Task.Run(() => _base.SyncOrgDomainsWithO365Domains(itemId));
        }

        /// <summary>
        /// The int from _base is returned unchanged, not converted to a bool. Its meaning is
        /// defined by _base.
        /// </summary>
        public async Task<int> IsO365DomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.IsO365Domain(itemId, domainId));
        }

        /// <summary>
        /// The user principal name is passed without trimming or case changes.
        /// </summary>
        public async Task<bool> IsAccountUseO365DomainAsync(int itemId, string userPrincipalName)
        {
            return await Task.Run(() => _base.IsAccountUseO365Domain(itemId, userPrincipalName));
        }

        /// <summary>
        /// This method takes the same two ids as VerifyO365DomainAsync but calls a different _base
        /// method.
        /// </summary>
        public async Task<ResultObject> AutoVerifyO365DomainAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.AutoVerifyO365Domain(itemId, domainId));
        }

        /// <summary>
        /// No item id is involved here. The lookup uses only the domain name and record type, and a
        /// null record is returned as null.
        /// </summary>
        public async Task<DnsRecord?> GetOffice365DomainDnsRecordAsync(string domain, DnsRecordType dnsRecordType)
        {
            return await Task.Run(() => _base.GetOffice365DomainDnsRecord(domain, dnsRecordType));
        }

        public async Task<bool> IsEDiscoverySearchInProgressAsync(int accountId)
        {
            return await Task.Run(() => _base.IsEDiscoverySearchInProgress(accountId));
        }

        /// <summary>
        /// The new search's int comes back from _base. The archiveIds array and the filters object
        /// are passed by reference, not copied. This method does not check
        /// IsEDiscoverySearchInProgressAsync before starting a search.
        /// </summary>
        public async Task<int> StartEDiscoverySearchAsync(int packageId, int itemId, int accountId, int[] archiveIds, PstSearchFilters filters, string sendReportTo, int createdBy)
        {
            return await Task.Run(() => _base.StartEDiscoverySearch(packageId, itemId, accountId, archiveIds, filters, sendReportTo, createdBy));
        }

        #region Entra ID Protection

        /// <summary>
        /// The four risk queries from here on pass their awaited result through ToArray, so callers
        /// always get an array.
        /// </summary>
        public async Task<RiskyUserModel[]> GetRiskyUsersAsync(int itemId)
        {
            return (await Task.Run(() => _base.GetRiskyUsers(itemId))).ToArray();
        }

        /// <summary>
        /// A null startWithinLastXDays is passed as null. No default number of days is applied
        /// here.
        /// </summary>
        public async Task<RiskDetection[]> GetRiskDetectionsAsync(int itemId, int? startWithinLastXDays)
        {
            return (await Task.Run(() => _base.GetRiskDetections(itemId, startWithinLastXDays))).ToArray();
        }

        /// <summary>
        /// The riskStates array is passed unchanged, including when it is empty.
        /// </summary>
        public async Task<RiskySignIn[]> GetRiskySignInsAsync(int itemId, int? startWithinLastXDays, RiskySignInRiskState[] riskStates)
        {
            return (await Task.Run(() => _base.GetRiskySignIns(itemId, startWithinLastXDays, riskStates))).ToArray();
        }

        public async Task<RiskDetection[]> GetRiskDetectionsForUserAsync(int itemId, int accountId)
        {
            return (await Task.Run(() => _base.GetRiskDetectionsForUser(itemId, accountId))).ToArray();
        }

        /// <summary>
        /// From here the app report methods return the array from _base directly, without ToArray.
        /// </summary>
        public async Task<ApplicationExpiration[]> GetTenantApplicationExpirationsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantApplicationExpirations(itemId));
        }

        public async Task<ConsentedAppReportItem[]> GetTenantConsentedAppsAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantConsentedApps(itemId));
        }

        public async Task<AppRegistrationHygieneItem[]> GetTenantAppRegistrationHygieneAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantAppRegistrationHygiene(itemId));
        }

        public async Task<AppConsentAuditItem[]> GetTenantConsentedAppsAuditAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantConsentedAppsAudit(itemId));
        }

        public async Task<AppSignInActivityItem[]> GetTenantServicePrincipalSignInActivitiesAsync(int itemId)
        {
            return await Task.Run(() => _base.GetTenantServicePrincipalSignInActivities(itemId));
        }

        /// <summary>
        /// pageToken is nullable and is passed unchanged along with pageSize. No limit is placed on
        /// pageSize here, so zero or negative values reach _base as given.
        /// </summary>
        public async Task<AppSignInActivitiesPage> GetTenantServicePrincipalSignInActivitiesPageAsync(int itemId, int pageSize, string? pageToken)
        {
            return await Task.Run(() => _base.GetTenantServicePrincipalSignInActivitiesPage(itemId, pageSize, pageToken));
        }

        #endregion

        #region Legacy Auth & Sign-In Logs

        /// <summary>
        /// days is passed without a range check, so _base decides what zero or negative values
        /// mean.
        /// </summary>
        public async Task<SignInLogModel[]> GetUserSignInLogsAsync(int itemId, string userPrincipalName, int days)
        {
            return await Task.Run(() => _base.GetUserSignInLogs(itemId, userPrincipalName, days));
        }

        /// <summary>
        /// Every filter value is optional. Null dates, strings, a null eventTypes array and a null
        /// pageToken are all passed as null, and the ten arguments keep the order of the signature.
        /// </summary>
        public async Task<SignInLogsPage> GetTenantSignInLogsPageAsync(int itemId, DateTime? fromUtc, DateTime? toUtc, string? userPrincipalName, string? ipAddress, string? appDisplayName, string? result, string[]? eventTypes, int pageSize, string? pageToken)
        {
            return await Task.Run(() => _base.GetTenantSignInLogsPage(itemId, fromUtc, toUtc, userPrincipalName, ipAddress, appDisplayName, result, eventTypes, pageSize, pageToken));
        }

        /// <summary>
        /// The summary array from _base is returned as is, and days is not checked here.
        /// </summary>
        public async Task<LegacyAuthSignInSummaryItem[]> GetTenantLegacyAuthSignInSummaryAsync(int itemId, int days)
        {
            return await Task.Run(() => _base.GetTenantLegacyAuthSignInSummary(itemId, days));
        }

        #endregion

        #region Esp Profiles

        /// <summary>
        /// The ESP profile methods await _base directly, without Task.Run. The filter string, order
        /// string, paging values and nullable orgItemId are passed unchanged, and a null page
        /// result is returned as null.
        /// </summary>
        public async Task<PagedData<IntuneEspProfile>?> GetEspProfilesAsync(string filterValue, string orderBy, int pageSize, int pageIndex, int? orgItemId)
        {
            return await _base.GetEspProfiles(filterValue, orderBy, pageSize, pageIndex, orgItemId);
        }

        /// <summary>
        /// The id is passed as given, and a null profile from _base is returned as null.
        /// </summary>
        public async Task<IntuneEspProfile?> GetEspProfileAsync(int id)
        {
            return await _base.GetEspProfile(id);
        }

        /// <summary>
        /// The int from _base's create call is returned unchanged.
        /// </summary>
        public async Task<int> CreateEspProfileAsync(IntuneEspProfile profile)
        {
            return await _base.CreateEspProfile(profile);
        }

        /// <summary>
        /// The profile object is passed by reference. Since nothing is returned, completion of the
        /// await is the only sign that the update finished.
        /// </summary>
        public async Task UpdateEspProfileAsync(IntuneEspProfile profile)
        {
            await _base.UpdateEspProfile(profile);
        }

        /// <summary>
        /// Deletion is keyed only by the profile id. A failure reaches the caller only as an
        /// exception.
        /// </summary>
        public async Task DeleteEspProfileAsync(int id)
        {
            await _base.DeleteEspProfile(id);
        }

        #endregion
    }
}
