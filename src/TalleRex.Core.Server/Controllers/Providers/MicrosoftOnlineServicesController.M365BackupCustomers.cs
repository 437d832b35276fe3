/*
 * Exposes a set of HTTP POST actions covering Microsoft 365 backup management, tenant profiles,
 * customer and partner relationships, domains, directory users, tenant applications and Verified
 * ID requests. Each action takes its parameters and hands them straight to a method on the
 * Provider member, then returns that method's result unchanged. The controller holds no fields and
 * keeps no state between requests, so any ordering between calls is enforced by the Provider
 * rather than here. There is no try/catch anywhere, so any exception thrown by the Provider
 * reaches the ASP.NET Core pipeline as is.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Server.Controllers.Providers
{
    public partial class MicrosoftOnlineServicesController :
        ApiControllerBase
    {
        /// <summary>
        /// Expression-bodied action that awaits the Provider and returns the protection overview
        /// for the organization described by the settings object, which is its only input.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview> GetM365BackupProtectionOverview(OrganizationO365Settings o365Settings)
            => await Provider.GetM365BackupProtectionOverview(o365Settings);

        /// <summary>
        /// Takes the same input and returns the same overview type as the action above, but is
        /// served by the Provider's WithUnits method. That choice of Provider method is the only
        /// difference between the two actions.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview> GetM365BackupProtectionOverviewWithUnits(OrganizationO365Settings o365Settings)
        {
            return await Provider.GetM365BackupProtectionOverviewWithUnits(o365Settings);
        }

        /// <summary>
        /// Returns the Provider's site list result for the given settings without filtering or
        /// reshaping it.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupSiteListResult> GetM365BackupSites(OrganizationO365Settings o365Settings)
        {
            return await Provider.GetM365BackupSites(o365Settings);
        }

        /// <summary>
        /// Runs the Provider's preflight check and returns its result object uninspected. Callers
        /// must read the result themselves to learn whether the check passed.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPreflightResult> CheckM365BackupPreflight(OrganizationO365Settings o365Settings)
        {
            return await Provider.CheckM365BackupPreflight(o365Settings);
        }

        /// <summary>
        /// Sends an authorization code, the redirect URI it was issued for, and a confirmTakeover
        /// flag along with the settings. All four go to the Provider in the same order, so any
        /// decision about taking over an existing service app is made there.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> RegisterAndActivateM365BackupServiceApp(
            OrganizationO365Settings o365Settings,            
            string authCode, string redirectUri, bool confirmTakeover)
        {
            return await Provider.RegisterAndActivateM365BackupServiceApp(o365Settings, authCode, redirectUri, confirmTakeover);
        }

        /// <summary>
        /// Uses the same code and redirect URI pair as registration, plus a serviceAppId naming the
        /// app the cancellation concerns. It returns the same status type as registration.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> CancelM365BackupServiceAppTakeover(
            OrganizationO365Settings o365Settings,
            string authCode, string redirectUri, string serviceAppId)
        {
            return await Provider.CancelM365BackupServiceAppTakeover(o365Settings, authCode, redirectUri, serviceAppId);
        }

        /// <summary>
        /// Needs no authorization code, only the settings and the serviceAppId. It returns the same
        /// service app status type as registration and cancellation.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> RemoveM365BackupServiceApp(
            OrganizationO365Settings o365Settings, string serviceAppId)
        {
            return await Provider.RemoveM365BackupServiceApp(o365Settings, serviceAppId);
        }

        /// <summary>
        /// The parameter here is named redirectUrl, unlike redirectUri in the other code-based
        /// actions. expirationDays is forwarded with no range check, so zero or negative values
        /// reach the Provider as given.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.BprtTokenResult> GenerateBprtToken(
            OrganizationO365Settings o365Settings, string authCode, string redirectUrl, int expirationDays)
        {
            return await Provider.GenerateBprtToken(o365Settings, authCode, redirectUrl, expirationDays);
        }

        /// <summary>
        /// Synchronous action: the Provider method returns its result directly and the request
        /// waits for it. subscriptionId, resourceGroup and region are passed along without
        /// validation.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult EnsureM365BackupBillingPolicy(
            OrganizationO365Settings o365Settings, string subscriptionId, string resourceGroup, string region)
        {
            return Provider.EnsureM365BackupBillingPolicy(o365Settings, subscriptionId, resourceGroup, region);
        }

        /// <summary>
        /// resourceIds is forwarded exactly as received. A null or empty array is not rejected at
        /// this layer.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> CreateM365BackupPolicy(
            OrganizationO365Settings o365Settings, string workloadName, string displayName, string[] resourceIds)
        {
            return await Provider.CreateM365BackupPolicy(o365Settings, workloadName, displayName, resourceIds);
        }

        /// <summary>
        /// A rule is addressed by workload name plus policyId, and the expression string reaches
        /// the Provider untouched.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult> CreateM365BackupInclusionRule(
            OrganizationO365Settings o365Settings, string workloadName, string policyId, string expression)
        {
            return await Provider.CreateM365BackupInclusionRule(o365Settings, workloadName, policyId, expression);
        }

        /// <summary>
        /// Two flags travel with the rule id: unprotectEnrolledItems and confirmDeletion. Neither
        /// is checked here, so any confirmation requirement is enforced by the Provider.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult> DeleteM365BackupInclusionRule(
            OrganizationO365Settings o365Settings, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion)
        {
            return await Provider.DeleteM365BackupInclusionRule(o365Settings, workloadName, policyId, ruleId, unprotectEnrolledItems, confirmDeletion);
        }

        /// <summary>
        /// Replaces the expression of the rule identified by workload, policy and rule id. It
        /// returns the same rule result type as creation and deletion.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRuleResult> UpdateM365BackupInclusionRule(
            OrganizationO365Settings o365Settings, string workloadName, string policyId, string ruleId, string expression)
        {
            return await Provider.UpdateM365BackupInclusionRule(o365Settings, workloadName, policyId, ruleId, expression);
        }

        /// <summary>
        /// Adds and removes in a single call. addResourceIds holds resource ids while removeUnitIds
        /// holds unit ids, two different kinds of identifier. Both arrays are forwarded as
        /// received, including null or empty ones.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> UpdateM365BackupPolicyUnits(
            OrganizationO365Settings o365Settings,
            string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds)
        {
            return await Provider.UpdateM365BackupPolicyUnits(o365Settings, workloadName, policyId, addResourceIds, removeUnitIds);
        }

        /// <summary>
        /// Takes a policyId and a displayName together with the resource ids. How the three combine
        /// is decided by the Provider.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> BulkProtectM365BackupUnits(
            OrganizationO365Settings o365Settings,
            string workloadName, string policyId, string displayName, string[] resourceIds)
        {
            return await Provider.BulkProtectM365BackupUnits(o365Settings, workloadName, policyId, displayName, resourceIds);
        }

        /// <summary>
        /// Reports on one job, identified by jobId within a workload and policy. It uses the same
        /// policy change result type that the bulk protect action returns.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> GetM365BackupBulkJobStatus(
            OrganizationO365Settings o365Settings,
            string workloadName, string policyId, string jobId)
        {
            return await Provider.GetM365BackupBulkJobStatus(o365Settings, workloadName, policyId, jobId);
        }

        /// <summary>
        /// confirmDeletion is forwarded without any check, like the flag on rule deletion.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> DeleteM365BackupPolicy(
            OrganizationO365Settings o365Settings,
            string workloadName, string policyId, bool confirmDeletion)
        {
            return await Provider.DeleteM365BackupPolicy(o365Settings, workloadName, policyId, confirmDeletion);
        }

        /// <summary>
        /// Sets the policy's display name to displayName and returns the shared policy change
        /// result.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> RenameM365BackupPolicy(
            OrganizationO365Settings o365Settings, string workloadName, string policyId, string displayName)
        {
            return await Provider.RenameM365BackupPolicy(o365Settings, workloadName, policyId, displayName);
        }

        /// <summary>
        /// Counterpart of the deactivation action below. Both take only the settings, workload name
        /// and policyId.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> ActivateM365BackupPolicy(
            OrganizationO365Settings o365Settings,
            string workloadName, string policyId)
        {
            return await Provider.ActivateM365BackupPolicy(o365Settings, workloadName, policyId);
        }

        /// <summary>
        /// Mirrors activation with the same three inputs and the same result type.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupPolicyChangeResult> DeactivateM365BackupPolicy(
            OrganizationO365Settings o365Settings,
            string workloadName, string policyId)
        {
            return await Provider.DeactivateM365BackupPolicy(o365Settings, workloadName, policyId);
        }

        /// <summary>
        /// Takes only the settings, with no workload or policy id. Its return type is the
        /// onboarding result rather than the policy change result used by the single-policy
        /// actions.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupOnboardingResult> ReactivateM365BackupPolicies(
            OrganizationO365Settings o365Settings)
        {
            return await Provider.ReactivateM365BackupPolicies(o365Settings);
        }

        /// <summary>
        /// Lists the protection units of one policy, identified by workload name and policyId.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionUnitList> GetM365BackupProtectionUnits(
            OrganizationO365Settings o365Settings,
            string workloadName, string policyId)
        {
            return await Provider.GetM365BackupProtectionUnits(o365Settings, workloadName, policyId);
        }

        /// <summary>
        /// Searches several protection units inside the window from startDateTime to endDateTime,
        /// with a preference string. Nothing here checks that the start precedes the end or that
        /// the id array is non-empty.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestorePointSearch> SearchM365BackupRestorePoints(
            OrganizationO365Settings o365Settings, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference)
        {
            return await Provider.SearchM365BackupRestorePoints(o365Settings, protectionUnitIds, startDateTime, endDateTime, preference);
        }

        /// <summary>
        /// Differs from search in taking a single protectionUnitId and a queryExpression instead of
        /// an array and a preference. It still returns the same search result type.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestorePointSearch> BrowseM365BackupRestorePoints(
            OrganizationO365Settings o365Settings, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression)
        {
            return await Provider.BrowseM365BackupRestorePoints(o365Settings, protectionUnitId, startDateTime, endDateTime, queryExpression);
        }

        /// <summary>
        /// Forwards an array of restorePointIds, a destinationType string and an activate flag
        /// unchanged. The activate flag is passed through, not acted on here.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession> StartM365BackupRestore(
            OrganizationO365Settings o365Settings, string workloadName, string[] restorePointIds, string destinationType, bool activate)
        {
            return await Provider.StartM365BackupRestore(o365Settings, workloadName, restorePointIds, destinationType, activate);
        }

        /// <summary>
        /// Calls the Provider's Internal method with the arguments reordered: email first, then
        /// settings, redirectUri, then authCode. redirectUri and authCode are both strings, so
        /// swapping them in either signature would still compile and silently exchange the values.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupNotificationEnrolmentResult> EnrolM365BackupNotificationRecipient(
            OrganizationO365Settings o365Settings, string authCode, string redirectUri, string email)
        {
            return await Provider.EnrolM365BackupNotificationRecipientInternal(email, o365Settings, redirectUri, authCode);
        }

        /// <summary>
        /// Fetches one restore session by restoreSessionId within the named workload.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession> GetM365BackupRestoreSession(
            OrganizationO365Settings o365Settings,
            string workloadName, string restoreSessionId)
        {
            return await Provider.GetM365BackupRestoreSession(o365Settings, workloadName, restoreSessionId);
        }

        /// <summary>
        /// Unlike the plain restore, which takes an array of restore point ids, this takes a single
        /// restorePointId plus a searchResponseId, along with the same destinationType and activate
        /// inputs.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession> StartM365BackupGranularRestore(
            OrganizationO365Settings o365Settings,
            string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate)
        {
            return await Provider.StartM365BackupGranularRestore(o365Settings, workloadName, restorePointId, searchResponseId, destinationType, activate);
        }

        /// <summary>
        /// Lists the restore sessions for the settings given. No paging or filter parameters are
        /// exposed.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSessionList> GetM365BackupRestoreSessions(
            OrganizationO365Settings o365Settings)
        {
            return await Provider.GetM365BackupRestoreSessions(o365Settings);
        }

        /// <summary>
        /// Synchronous expression-bodied action returning the same billing policy result type as
        /// EnsureM365BackupBillingPolicy.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult GetM365BackupBillingPolicies(OrganizationO365Settings o365Settings)
            => Provider.GetM365BackupBillingPolicies(o365Settings);

        /// <summary>
        /// Takes tenantId as a string here, unlike the profile actions below that take a Guid, and
        /// returns the recommendation array exactly as the Provider gives it.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAdvisor.Recommendation[] GetAdvisorRecommendations(string tenantId, string subscriptionId) =>
            Provider.GetAdvisorRecommendations(tenantId, subscriptionId);

        /// <summary>
        /// Async profile update returning a generic ResultObject. The indirect-partner variant
        /// further down is synchronous.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateProfile(Guid tenantId, TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile profile)
        {
            return await Provider.UpdateProfile(tenantId, profile);
        }

        /// <summary>
        /// Synchronous lookup of the organization profile by tenant Guid.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile GetOrganizationDetails(Guid tenantId)
        {
            return Provider.GetOrganizationDetails(tenantId);
        }

        /// <summary>
        /// Returns the same profile type as GetOrganizationDetails, but from the Provider method
        /// for indirect partners.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile GetProfileByTenantIdForInDirectPartner(Guid tenantId)
        {
            return Provider.GetProfileByTenantIdForInDirectPartner(tenantId);
        }

        /// <summary>
        /// Returns the Provider's boolean directly. Failures surface as exceptions rather than as
        /// false.
        /// </summary>
        [HttpPost]
        public bool IsTenantOnPremiseSyncEnabled(Guid tenantId)
        {
            return Provider.IsTenantOnPremiseSyncEnabled(tenantId);
        }

        /// <summary>
        /// Synchronous indirect-partner counterpart of UpdateProfile, taking the same tenant Guid
        /// and profile type.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateProfileForIndirectPartner(Guid tenantId,TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Profile profile )
        {
            return Provider.UpdateProfileForIndirectPartner(tenantId, profile);
        }
        /// <summary>
        /// Hands the whole creation object to the Provider and returns its creation result.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365CustomerCreateResult> CreateCustomer(TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365CreateCustomer customer)
        {
            return await Provider.CreateCustomer(customer);
        }

        /// <summary>
        /// Returns no value, so callers learn of a failure only through an exception. The request
        /// completes when the Provider task completes.
        /// </summary>
        [HttpPost]
        public async Task DeleteCustomer(Guid tenantId)
        {
            await Provider.DeleteCustomer(tenantId);
        }
        /// <summary>
        /// Same shape as DeleteCustomer: it returns no value, and only the Provider method called
        /// differs.
        /// </summary>
        [HttpPost]
        public async Task DeletePartnerCustomerRelationship(Guid tenantId)
        {
            await Provider.DeletePartnerCustomerRelationship(tenantId);
        }

        /// <summary>
        /// Synchronous domain addition keyed by domainName within the organization settings.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainInfoResult AddO365Domain(OrganizationO365Settings orgSettings, string domainName )
        {
            return Provider.AddO365Domain(orgSettings, domainName);
        }

        /// <summary>
        /// The only async domain action, returning a list of dependency entries for the domain.
        /// </summary>
        [HttpPost]
        public async Task<IList<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainDependencyInfo>> GetO365DomainDependencies(OrganizationO365Settings orgSettings, string domainName)
        {
            return await Provider.GetO365DomainDependencies(orgSettings, domainName);
        }

        /// <summary>
        /// Synchronous fetch of the domain's info for the given name.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainInfo GetO365Domain(OrganizationO365Settings orgSettings, string domainName)
        {
            return Provider.GetO365Domain(orgSettings, domainName);
        }

        /// <summary>
        /// Returns the DNS verification data the Provider produces for the domain.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365DomainVerificationDns GetO365DomainVerificationDns(OrganizationO365Settings orgSettings, string domainName)
        {
            return Provider.GetO365DomainVerificationDns(orgSettings, domainName);
        }
        /// <summary>
        /// Returns a generic ResultObject, so success or failure is read from that object.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.ResultObjects.ResultObject VerifyO365Domain(OrganizationO365Settings orgSettings, string domainName)
        {
            return Provider.VerifyO365Domain(orgSettings, domainName);
        }
        

        /// <summary>
        /// Forwards eight parameters in declared order. Five adjacent strings (user principal name,
        /// object id, distinguished name, manager principal name, manager object id) are
        /// positional, so reordering either signature would swap values without a compile error.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.HostedSolution.CreateO365UserResult CreateO365User(OrganizationO365Settings orgSettings, string userPrincipalName,
            string azureObjectId, string orgDistinguishedName, string managerPrincipalName, string managerAzureObjectId, bool passwordNeverExpired, TalleRex.Providers.Base.HostedSolution.OrganizationUser organizationUser)
        {
            return Provider.CreateO365User(orgSettings, userPrincipalName, azureObjectId, orgDistinguishedName, managerPrincipalName, managerAzureObjectId, passwordNeverExpired, organizationUser);
        }
        /// <summary>
        /// The settings parameter is named settings here rather than orgSettings. The result is the
        /// Provider's boolean, unchanged.
        /// </summary>
        [HttpPost]
        public bool IsUserStillInRecycleBin(OrganizationO365Settings settings,string userPrincipalName,string azureObjectId)
        {
            return Provider.IsUserStillInRecycleBin(settings, userPrincipalName, azureObjectId);
        }

        /// <summary>
        /// Returns the same CreateO365UserResult type as user creation.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.HostedSolution.CreateO365UserResult RestoreO365UserFromRecycleBin(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            return Provider.RestoreO365UserFromRecycleBin(orgSettings, userPrincipalName, azureObjectId);
        }

        /// <summary>
        /// Forwards the addresses array as received and returns the Provider's holder array.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.O365AddressHolder[] FindO365AddressHolders(OrganizationO365Settings orgSettings, string[] addresses)
        {
            return Provider.FindO365AddressHolders(orgSettings, addresses);
        }

        /// <summary>
        /// Forwards a country string and passwordNeverExpired along with the principal name.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.HostedSolution.CreateUserInAADResult CreateUserInAAD(OrganizationO365Settings orgSettings, string userPrincipalName, string country, bool passwordNeverExpired)
        {
            return Provider.CreateUserInAAD(orgSettings, userPrincipalName, country, passwordNeverExpired);
        }

        /// <summary>
        /// Passes deltaUrl straight through to the Provider; its meaning, including a null or empty
        /// value, is up to the Provider.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.UsersResponse GetAADUsers(Guid tenantId, string deltaUrl)
        {
            return Provider.GetAADUsers(tenantId, deltaUrl);
        }

        /// <summary>
        /// Takes only a tenant Guid, with no settings object, and returns the Provider's array of
        /// users.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations.User[] GetAADUsersFullData(Guid tenantId)
        {
            return Provider.GetAADUsersFullData(tenantId);
        }

        /// <summary>
        /// Looks up one user by userPrincipalName using the settings object.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations.User GetAADUser(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            return Provider.GetAADUser(o365Settings, userPrincipalName);
        }

        /// <summary>
        /// propertyName is a free string selecting which property receives value. It returns
        /// nothing, so an unknown name can only surface as an exception.
        /// </summary>
        [HttpPost]
        public void SetAADUserDateProperty(OrganizationO365Settings o365Settings, string userPrincipalName, string propertyName, DateTime value)
        {
            Provider.SetAADUserDateProperty(o365Settings, userPrincipalName, propertyName, value);
        }

        /// <summary>
        /// Returns the strong authentication model for the organization as the Provider produces
        /// it.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.UsersStrongAuthenticationModel GetAADUsersStrongAuthenticationData(OrganizationO365Settings orgSettings) 
        { 
            return Provider.GetAADUsersStrongAuthenticationData(orgSettings);
        }

        /// <summary>
        /// Returns an IntResult, so the outcome is an integer code inside that object rather than a
        /// boolean.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.ResultObjects.IntResult RemoveO365User(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            return Provider.RemoveO365User(orgSettings, userPrincipalName, azureObjectId);
        }


        /// <summary>
        /// Void action: the caller gets no result, only success or an exception.
        /// </summary>
        [HttpPost]
        public void AssignRolesForTenantApplication(Guid tenantId)
        {
            Provider.AssignRolesForTenantApplication(tenantId);
        }
        /// <summary>
        /// Void counterpart of role assignment, keyed only by tenant Guid.
        /// </summary>
        [HttpPost]
        public void DeleteRolesForTenantApplication(Guid tenantId)
        {
            Provider.DeleteRolesForTenantApplication(tenantId);
        }

        /// <summary>
        /// Forwards the tenant admin refresh token to the Provider without storing it here.
        /// </summary>
        [HttpPost]
        public void AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(Guid tenantId, string tenantAdminRefreshToken)
        {
            Provider.AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(tenantId, tenantAdminRefreshToken);
        }
        /// <summary>
        /// Calls the two-argument overload of DeleteRolesForTenantApplication rather than a
        /// Provider method named after this action.
        /// </summary>
        [HttpPost]
        public void DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin(Guid tenantId, string tenantAdminRefreshToken)
        {
            Provider.DeleteRolesForTenantApplication(tenantId, tenantAdminRefreshToken);
        }
        /// <summary>
        /// tenantId is a string here. The credentials object and redirect URIs are forwarded, and
        /// the Provider's returned credentials are passed back.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppCredentials CreateOrUpdateApplication(string tenantId, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppCredentials tenantAppCredentials, string[] webRedirectUris)
        {
            return Provider.CreateOrUpdateApplication(tenantId, tenantAppCredentials, webRedirectUris);
        }
        /// <summary>
        /// Returns the Provider's boolean for the given tenant and credentials.
        /// </summary>
        [HttpPost]
        public bool CheckApplicationExists(string tenantId, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppCredentials tenantAppCredentials)
        {
            return Provider.CheckApplicationExists(tenantId, tenantAppCredentials);
        }
        /// <summary>
        /// Adds the admin refresh token to the inputs of CreateOrUpdateApplication and otherwise
        /// matches it.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppCredentials CreateOrUpdateApplicationByAdminCredentials(string tenantId, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken, string[] webRedirectUris)
        {
            return Provider.CreateOrUpdateApplicationByAdminCredentials(tenantId, tenantAppCredentials, tenantAdminRefreshToken, webRedirectUris);
        }

        /// <summary>
        /// Forwards a tenant id string and display name and returns the created app info.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.TeamsPresenceAppInfo CreateTeamsPresenceApp(string tenantId, string displayName)
        {
            return Provider.CreateTeamsPresenceApp(tenantId, displayName);
        }

        /// <summary>
        /// Passes the issuer configuration, the claims, state, a callback API key and a PIN code
        /// positionally. state, callbackApiKey and pinCode are all strings, so keeping their order
        /// matters.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdIssuanceResult> CreateVerifiedIdIssuanceRequest(
            TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdIssuerConfig cfg,
            TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdClaims claims,
            string state,
            string callbackApiKey,
            string pinCode)
        {
            return await Provider.CreateVerifiedIdIssuanceRequest(cfg, claims, state, callbackApiKey, pinCode);
        }

        /// <summary>
        /// matchConfidenceThreshold defaults to 70. A call that omits it forwards 70, and no range
        /// check is applied here.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdPresentationResult> CreateVerifiedIdPresentationRequest(
            TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdIssuerConfig cfg,
            string state,
            string callbackApiKey,
            int matchConfidenceThreshold = 70)
        {
            return await Provider.CreateVerifiedIdPresentationRequest(cfg, state, callbackApiKey, matchConfidenceThreshold);
        }
    }
}
