/*
 * Exposes Microsoft 365 administration operations as HTTP POST actions: Entra ID authentication
 * methods and MFA state, Exchange Online disclaimers, mailbox permissions and protection policies,
 * Intune Autopilot, enrollment status pages and apps, Defender queries, and PST searching and
 * email remediation. Each action passes its parameters unchanged to the same-named member of
 * `Provider` and returns that result as is, so the provider's exceptions reach the caller. Graph,
 * Intune and Defender calls take `OrganizationO365Settings`, while Exchange calls take
 * `ExchangeOnlineCredentials`. The controller keeps no state of its own, so the actions can be
 * called in any order.
 */
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Intune;
using TalleRex.Providers.Base.Intune.Assignments;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EmailSubmission;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.Server.Controllers.Providers
{
    public partial class MicrosoftOnlineServicesController: ApiControllerBase
    {
        /// <summary>
        /// Awaits the provider and returns the phone method it reports as created, which gives the
        /// caller the method id that the SMS and delete actions below need.
        /// </summary>
        [HttpPost]
        public async Task<PhoneAuthMethod> CreatePhoneAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string phoneNumber, AuthPhoneType phoneType)
        {
            var phoneAuthMethod = await Provider.CreatePhoneAuthMethodAsync(settings, userPrincipalName, phoneNumber, phoneType);
            
            return phoneAuthMethod;
        }
        
        
        /// <summary>
        /// `phoneMethodId` identifies one method on the user named by `userPrincipalName`, and both
        /// are forwarded to the provider without any check here.
        /// </summary>
        [HttpPost]
        public async Task DeletePhoneAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            await Provider.DeletePhoneAuthMethodAsync(settings, userPrincipalName, phoneMethodId);
        }
        
        
        /// <summary>
        /// Takes the same user and method id as the delete action. This action and its disable
        /// counterpart differ only in which provider call they make.
        /// </summary>
        [HttpPost]
        public async Task PhoneAuthMethodEnableSmsSignIn(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            await Provider.PhoneAuthMethodEnableSmsSignInAsync(settings, userPrincipalName, phoneMethodId);
        }
        
        
        /// <summary>
        /// Mirrors the enable action above. Calling it for a method that never had SMS sign-in is
        /// passed straight to the provider, with no check in the controller.
        /// </summary>
        [HttpPost]
        public async Task PhoneAuthMethodDisableSmsSignIn(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            await Provider.PhoneAuthMethodDisableSmsSignInAsync(settings, userPrincipalName, phoneMethodId);
        }
        
        
        /// <summary>
        /// All three options are nullable and are forwarded as null when the request omits them.
        /// Any default lifetime, single-use setting or start time is therefore decided by the
        /// provider, not here.
        /// </summary>
        [HttpPost]
        public async Task<TemporaryAccessPassAuthMethod> CreateTemporaryAccessPassAuthMethod(OrganizationO365Settings settings, string userPrincipalName, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
        {
            var temporaryAccessPass = await Provider.CreateTemporaryAccessPassAuthMethodAsync(settings, userPrincipalName, lifeTimeMinutes, isUsableOnce, startDateTime);
            
            return temporaryAccessPass;
        }
        
        
        /// <summary>
        /// Removes the pass that the create action returned, using the id from that result.
        /// </summary>
        [HttpPost]
        public async Task DeleteTemporaryAccessPassAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string temporaryAccessPassMethodId)
        {
            await Provider.DeleteTemporaryAccessPassAuthMethodAsync(settings, userPrincipalName, temporaryAccessPassMethodId);
        }
        
        
        /// <summary>
        /// Each delete action for a method type takes the user and a `methodId`. They differ only
        /// in which provider call they make, so the id must belong to a method of the matching
        /// type.
        /// </summary>
        [HttpPost]
        public async Task DeleteFido2AuthMethod(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            await Provider.DeleteFido2AuthMethodAsync(settings, userPrincipalName, methodId);
        }


        /// <summary>
        /// Same shape as the FIDO2 delete: user, method id and one awaited provider call, with no
        /// result returned.
        /// </summary>
        [HttpPost]
        public async Task DeleteMicrosoftAuthenticatorMethod(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            await Provider.DeleteMicrosoftAuthenticatorMethodAsync(settings, userPrincipalName, methodId);
        }


        /// <summary>
        /// Same user and method id pattern as the other per-type deletes above.
        /// </summary>
        [HttpPost]
        public async Task DeleteSoftwareOathMethod(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            await Provider.DeleteSoftwareOathMethodAsync(settings, userPrincipalName, methodId);
        }


        /// <summary>
        /// Last of the per-type deletes. An id of a different method type goes to this provider
        /// call unchanged.
        /// </summary>
        [HttpPost]
        public async Task DeleteWindowsHelloForBusinessMethod(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            await Provider.DeleteWindowsHelloForBusinessMethodAsync(settings, userPrincipalName, methodId);
        }


        /// <summary>
        /// Unlike the member actions below, this one identifies the disclaimer by both `identity`
        /// and `name`, and passes both through. It runs synchronously within the request.
        /// </summary>
        [HttpPost]
        public void RemoveDisclaimer(ExchangeOnlineCredentials credentials, string identity, string name)
        {
            Provider.RemoveDisclaimer(credentials, identity, name);
        }
        
        
        /// <summary>
        /// Removes one member address from the disclaimer named by `disclaimerName`. The argument
        /// order here is member first, then disclaimer.
        /// </summary>
        [HttpPost]
        public void RemoveDisclaimerMember(ExchangeOnlineCredentials credentials, string memberEmail, string disclaimerName)
        {
            Provider.RemoveDisclaimerMember(credentials, memberEmail, disclaimerName);
        }


        /// <summary>
        /// Counterpart of the remove action, with the same argument order.
        /// </summary>
        [HttpPost]
        public void AddDisclaimerMember(ExchangeOnlineCredentials credentials, string memberEmail, string disclaimerName)
        {
            Provider.AddDisclaimerMember(credentials, memberEmail, disclaimerName);
        }


        /// <summary>
        /// Takes the whole desired member list at once, in disclaimer-then-members order unlike the
        /// single-member actions, and returns the provider's string array unchanged.
        /// </summary>
        [HttpPost]
        public string[] SyncDisclaimerMembers(ExchangeOnlineCredentials credentials, string disclaimerName, string[] memberEmails)
        {
            return Provider.SyncDisclaimerMembers(credentials, disclaimerName, memberEmails);
        }


        /// <summary>
        /// Create and update share one signature. Which disclaimer gets updated depends on the
        /// `ExchangeDisclaimer` contents as read by the provider.
        /// </summary>
        [HttpPost]
        public void CreateDisclaimer(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            Provider.CreateDisclaimer(credentials, disclaimer);
        }
        
        
        [HttpPost]
        public void UpdateDisclaimer(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            Provider.UpdateDisclaimer(credentials, disclaimer);
        }
        
        
        /// <summary>
        /// Both the friendly name and the alias are passed through, and the created subscription is
        /// returned to the caller after awaiting.
        /// </summary>
        [HttpPost]
        public async Task<NewCreatedSubscription> CreateSubscriptionInAzurePlan(OrganizationO365Settings settings, string subscriptionFriendlyName, string aliasForNewSubscription)
        {
            var newSubscription = await Provider.CreateSubscriptionInAzurePlan(settings, subscriptionFriendlyName, aliasForNewSubscription);

            return newSubscription;
        }
        
        
        /// <summary>
        /// The four mailbox permission reads that follow all take only `mailboxName`. This one and
        /// the calendar action return folder access items, while send-on-behalf, full access and
        /// send-as each return their own item type.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxFolderAccessItem[] GetMailboxContactsAccessUsers(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return Provider.GetMailboxContactsAccessUsers(credentials, mailboxName);
        }


        [HttpPost]
        public ExchangeOnlineMailboxFolderAccessItem[] GetMailboxCalendarAccessUsers(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return Provider.GetMailboxCalendarAccessUsers(credentials, mailboxName);
        }


        [HttpPost]
        public ExchangeOnlineMailboxSendOnBehalfItem[] GetMailboxSendOnBehalfUsers(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return Provider.GetMailboxSendOnBehalfUsers(credentials, mailboxName);
        }


        [HttpPost]
        public ExchangeOnlineMailboxFullAccessItem[] GetMailboxFullAccessUsers(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return Provider.GetMailboxFullAccessUsers(credentials, mailboxName);
        }


        [HttpPost]
        public ExchangeOnlineMailboxSendAsItem[] GetMailboxSendAsUsers(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return Provider.GetMailboxSendAsUsers(credentials, mailboxName);
        }


        /// <summary>
        /// The result is nullable, and a null from the provider reaches the caller as null,
        /// separate from any enum value.
        /// </summary>
        [HttpPost]
        public async Task<UserMfaStateEnum?> GetUserMfaState(OrganizationO365Settings settings, string azureObjectId)
        {
            var mfaState = await Provider.GetUserMfaState(settings, azureObjectId);

            return mfaState;
        }
        
        
        /// <summary>
        /// The state to write is a required enum here, so unlike the read above, null cannot be
        /// sent.
        /// </summary>
        [HttpPost]
        public async Task UpdateUserMfaState(OrganizationO365Settings settings, string azureObjectId, UserMfaStateEnum mfaState)
        {
            await Provider.UpdateUserMfaState(settings, azureObjectId, mfaState);
        }
        
        
        /// <summary>
        /// Looks the user up by Azure object id rather than by user principal name, as do the two
        /// MFA state actions.
        /// </summary>
        [HttpPost]
        public async Task<UserStrongAuthentication> GetAADUserStrongAuthenticationData(OrganizationO365Settings settings, string azureObjectId)
        {
            var userAuthData = await Provider.GetAADUserStrongAuthenticationData(settings, azureObjectId);
            
            return userAuthData;
        }


        /// <summary>
        /// Read and update of the admin audit log config share one model type, so a caller can read
        /// it, change fields and send it back.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineAdminAuditLogConfig GetAdminAuditLogConfig(ExchangeOnlineCredentials credentials)
        {
            return Provider.GetAdminAuditLogConfig(credentials);
        }


        [HttpPost]
        public void UpdateAdminAuditLogConfig(ExchangeOnlineCredentials credentials, ExchangeOnlineAdminAuditLogConfig config)
        {
            Provider.UpdateAdminAuditLogConfig(credentials, config);
        }


        [HttpPost]
        public IntuneAppleVppTokensModel GetIntuneAppleVppTokens(OrganizationO365Settings settings)
        {
            return Provider.GetIntuneAppleVppTokens(settings);
        }
        
        
        /// <summary>
        /// The query text goes to the provider unchanged, and the provider's string result is
        /// returned without parsing.
        /// </summary>
        [HttpPost]
        public string ExecuteDefenderHuntingQuery(OrganizationO365Settings settings, string query)
        {
            return Provider.ExecuteDefenderHuntingQuery(settings, query);
        }


        /// <summary>
        /// `relativePath` is passed through as given, and the same response type is used for Graph
        /// security and Defender endpoint reads.
        /// </summary>
        [HttpPost]
        public DefenderApiResponse GetGraphSecurityResource(OrganizationO365Settings o365Settings, string relativePath)
        {
            return Provider.GetGraphSecurityResource(o365Settings, relativePath);
        }
        
        
        [HttpPost]
        public DefenderApiResponse GetDefenderEndpointResource(OrganizationO365Settings o365Settings, string relativePath)
        {
            return Provider.GetDefenderEndpointResource(o365Settings, relativePath);
        }


        /// <summary>
        /// Returns only the count model. The list action below returns the profiles themselves.
        /// </summary>
        [HttpPost]
        public WindowsAutopilotProfilesCountModel GetWindowsAutopilotProfilesCount(OrganizationO365Settings settings)
        {
            return Provider.GetWindowsAutopilotProfilesCount(settings);
        }


        /// <summary>
        /// Unlike the other actions, this one takes a tenant id and client secret directly instead
        /// of a settings object. The returned string is the id the provider produces for the
        /// started authentication.
        /// </summary>
        [HttpPost]
        public async Task<string> BeginTwoWayAuthentication(string tenantId, string azureMfaClientSecret, string userPrincipalName)
        {
            var faceCheckAuthenticationId = await Provider.BeginTwoWayAuthentication(tenantId, azureMfaClientSecret, userPrincipalName);

            return faceCheckAuthenticationId;
        }


        /// <summary>
        /// `includeAssignments` is forwarded, so whether assignments are filled in on each returned
        /// profile depends on this flag.
        /// </summary>
        [HttpPost]
        public IntuneWindowsAutopilotProfile[] GetWindowsAutopilotProfiles(OrganizationO365Settings settings, bool includeAssignments)
        {
            return Provider.GetWindowsAutopilotProfiles(settings, includeAssignments);
        }


        [HttpPost]
        public IntuneWindowsAutopilotProfile GetWindowsAutopilotProfileById(OrganizationO365Settings settings, string profileId)
        {
            return Provider.GetWindowsAutopilotProfileById(settings, profileId);
        }


        [HttpPost]
        public IntuneWindowsAutopilotProfile CreateWindowsAutopilotProfile(OrganizationO365Settings settings, IntuneWindowsAutopilotProfile profile)
        {
            return Provider.CreateWindowsAutopilotProfile(settings, profile);
        }


        /// <summary>
        /// The id is forwarded as is, so deleting a profile that does not exist fails, or does not,
        /// as the provider decides.
        /// </summary>
        [HttpPost]
        public void DeleteWindowsAutopilotProfile(OrganizationO365Settings settings, string windowsAutopilotProfileId)
        {
            Provider.DeleteWindowsAutopilotProfile(settings, windowsAutopilotProfileId);
        }


        /// <summary>
        /// Assignment actions take the parent profile id first. Create also takes the assignment
        /// body, and delete takes the assignment id.
        /// </summary>
        [HttpPost]
        public IntuneWindowsAutopilotProfileAssignment[] GetWindowsAutopilotProfileAssignments(OrganizationO365Settings settings, string windowsAutopilotProfileId)
        {
            return Provider.GetWindowsAutopilotProfileAssignments(settings, windowsAutopilotProfileId);
        }


        [HttpPost]
        public IntuneWindowsAutopilotProfileAssignment CreateWindowsAutopilotProfileAssignment(OrganizationO365Settings settings, string windowsAutopilotProfileId, IntuneWindowsAutopilotProfileAssignment assignment)
        {
            return Provider.CreateWindowsAutopilotProfileAssignment(settings, windowsAutopilotProfileId, assignment);
        }


        [HttpPost]
        public void DeleteWindowsAutopilotProfileAssignment(OrganizationO365Settings settings, string windowsAutopilotProfileId, string windowsAutopilotProfileAssignmentId)
        {
            Provider.DeleteWindowsAutopilotProfileAssignment(settings, windowsAutopilotProfileId, windowsAutopilotProfileAssignmentId);
        }


        /// <summary>
        /// Enrollment status page actions follow the Autopilot pattern. Here `profileId` names the
        /// page.
        /// </summary>
        [HttpPost]
        public IntuneEnrollmentStatusPage[] GetEnrollmentStatusPages(OrganizationO365Settings settings)
        {
            return Provider.GetEnrollmentStatusPages(settings);
        }


        [HttpPost]
        public IntuneEnrollmentStatusPage GetEnrollmentStatusPageById(OrganizationO365Settings settings, string profileId)
        {
            return Provider.GetEnrollmentStatusPageById(settings, profileId);
        }


        [HttpPost]
        public IntuneEnrollmentStatusPage CreateEnrollmentStatusPage(OrganizationO365Settings settings, IntuneEnrollmentStatusPage profile)
        {
            return Provider.CreateEnrollmentStatusPage(settings, profile);
        }


        /// <summary>
        /// Unlike Autopilot profiles, pages have an update action, and it returns the page as the
        /// provider reports it after the update.
        /// </summary>
        [HttpPost]
        public IntuneEnrollmentStatusPage UpdateEnrollmentStatusPage(OrganizationO365Settings settings, IntuneEnrollmentStatusPage profile)
        {
            return Provider.UpdateEnrollmentStatusPage(settings, profile);
        }


        [HttpPost]
        public void DeleteEnrollmentStatusPage(OrganizationO365Settings settings, string profileId)
        {
            Provider.DeleteEnrollmentStatusPage(settings, profileId);
        }


        /// <summary>
        /// List, create and delete of assignments are all scoped to one page id, as the Autopilot
        /// assignments are scoped to a profile.
        /// </summary>
        [HttpPost]
        public IntuneEnrollmentStatusPageAssignment[] GetEnrollmentStatusPageAssignments(OrganizationO365Settings settings, string profileId)
        {
            return Provider.GetEnrollmentStatusPageAssignments(settings, profileId);
        }


        [HttpPost]
        public IntuneEnrollmentStatusPageAssignment CreateEnrollmentStatusPageAssignment(OrganizationO365Settings settings, string profileId, IntuneEnrollmentStatusPageAssignment assignment)
        {
            return Provider.CreateEnrollmentStatusPageAssignment(settings, profileId, assignment);
        }


        [HttpPost]
        public void DeleteEnrollmentStatusPageAssignment(OrganizationO365Settings settings, string profileId, string assignmentId)
        {
            Provider.DeleteEnrollmentStatusPageAssignment(settings, profileId, assignmentId);
        }


        /// <summary>
        /// The action name differs from the provider's `GetIntuneApps`. Routing uses `GetApps`.
        /// </summary>
        [HttpPost]
        public async Task<List<IntuneAppInfo>> GetApps(OrganizationO365Settings settings)
        {
            return await Provider.GetIntuneApps(settings);
        }


        /// <summary>
        /// Creation returns the new app's `Guid`, which is the id that delete, assignment and logo
        /// actions take.
        /// </summary>
        [HttpPost]
        public async Task<Guid> CreateIntuneWinApp(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
        {
            return await Provider.CreateIntuneWinApp(settings, appInfo, appConfig);
        }


        /// <summary>
        /// Update of a Win32 app returns the provider's string, while the Microsoft 365 app update
        /// below returns nothing.
        /// </summary>
        [HttpPost]
        public async Task<string> UpdateIntuneWinApp(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
        {
            return await Provider.UpdateIntuneWinApp(settings, appInfo, appConfig);
        }


        [HttpPost]
        public async Task<Guid> CreateIntuneMicrosoft365App(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
        {
            return await Provider.CreateIntuneMicrosoft365App(settings, appInfo, appConfig);
        }


        [HttpPost]
        public async Task UpdateIntuneMicrosoft365App(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
        {
            await Provider.UpdateIntuneMicrosoft365App(settings, appInfo, appConfig);
        }


        [HttpPost]
        public async Task DeleteIntuneApp(OrganizationO365Settings settings, Guid appId)
        {
            await Provider.DeleteIntuneApp(settings, appId);
        }


        /// <summary>
        /// Returns one `AppAssignment` object for the app rather than an array.
        /// </summary>
        [HttpPost]
        public async Task<AppAssignment> GetAppAssignments(OrganizationO365Settings settings, Guid appId)
        {
            return await Provider.GetAppAssignments(settings, appId);
        }


        /// <summary>
        /// `allDevices` and `allUsers` default to false when the request omits them. For example, a
        /// request with only two required group ids sets just those groups and no all-devices or
        /// all-users target.
        /// </summary>
        [HttpPost]
        public async Task SetAppAssignments(OrganizationO365Settings settings, Guid appId, List<Guid> requiredGroups, List<Guid> availableGroups, bool allDevices = false, bool allUsers = false)
        {
            await Provider.SetAppAssignments(settings, appId, requiredGroups, availableGroups, allDevices, allUsers);
        }


        /// <summary>
        /// The logo bytes are passed through unchanged, with no size or format check in the
        /// controller.
        /// </summary>
        [HttpPost]
        public async Task SetIntuneAppLogo(OrganizationO365Settings settings, Guid appId, byte[] logo)
        {
            await Provider.SetIntuneAppLogo(settings, appId, logo);
        }


        [HttpPost]
        public bool IsOrganizationDirectSendEnabled(ExchangeOnlineCredentials credentials)
        {
            return Provider.IsOrganizationDirectSendEnabled(credentials);
        }


        /// <summary>
        /// The only action that adds its own argument: the group type is fixed to
        /// `Mail_Enabled_Security_Group`, so callers cannot request other distribution group types
        /// through it.
        /// </summary>
        [HttpPost]
        public List<ExchangeOnlineDistributionGroupTableItem> GetMailEnabledSecurityGroups(ExchangeOnlineCredentials credentials)
        {
            return Provider.GetExchangeOnlineDistributionGroups(credentials, DistributionGroupType.Mail_Enabled_Security_Group);
        }


        /// <summary>
        /// Needs only a token, with no settings or credentials, and returns the package bytes as
        /// the provider builds them.
        /// </summary>
        [HttpPost]
        public byte[] GenerateJoinAadProvisioningPackage(string token)
        {
            return Provider.GenerateJoinAadProvisioningPackage(token);
        }


        /// <summary>
        /// Lets callers check whether the policy exists before reading it with the get action or
        /// changing it with set and disable.
        /// </summary>
        [HttpPost]
        public bool StandardProtectionPolicyInitialized(ExchangeOnlineCredentials credentials)
        {
            return Provider.StandardProtectionPolicyInitialized(credentials);
        }


        [HttpPost]
        public ExchangeOnlineStandardProtectionPolicy GetStandardProtectionPolicy(ExchangeOnlineCredentials credentials)
        {
            return Provider.GetStandardProtectionPolicy(credentials);
        }


        /// <summary>
        /// Sends the whole policy model. Reading it first with the get action gives a starting
        /// object to change.
        /// </summary>
        [HttpPost]
        public void SetStandardProtectionPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineStandardProtectionPolicy policy)
        {
            Provider.SetStandardProtectionPolicy(credentials, policy);
        }


        [HttpPost]
        public void DisableStandardProtectionPolicy(ExchangeOnlineCredentials credentials)
        {
            Provider.DisableStandardProtectionPolicy(credentials);
        }


        /// <summary>
        /// The controller keeps nothing between calls, so any progress carried from one chunk to
        /// the next can only come from what the provider writes at the checkpoint and result paths.
        /// Callers pass the same paths on each call.
        /// </summary>
        [HttpPost]
        public PstSearchChunkResult SearchPstArchiveChunk(
            FileNameContainer sourcePstPath,
            FileNameContainer resultPstPath,
            FileNameContainer checkpointFilePath,
            PstSearchFilters filters,
            int timeBudgetSeconds)
        {
            return Provider.SearchPstArchiveChunk(sourcePstPath, resultPstPath, checkpointFilePath, filters, timeBudgetSeconds);
        }


        /// <summary>
        /// `append` decides, in the provider, whether `data` extends the file or replaces it. The
        /// bytes are forwarded as received.
        /// </summary>
        [HttpPost]
        public void WriteLocalFileChunk(FileNameContainer path, byte[] data, bool append)
        {
            Provider.WriteLocalFileChunk(path, data, append);
        }


        /// <summary>
        /// The message id and the UTC window are passed unchanged. The controller does not check
        /// that `startUtc` precedes `endUtc`.
        /// </summary>
        [HttpPost]
        public AnalyzedEmailsResult GetAnalyzedEmails(OrganizationO365Settings settings, string networkMessageId, DateTime startUtc, DateTime endUtc)
        {
            return Provider.GetAnalyzedEmails(settings, networkMessageId, startUtc, endUtc);
        }


        /// <summary>
        /// The whole remediation request goes to the provider, and its outcome object is returned
        /// without change.
        /// </summary>
        [HttpPost]
        public EmailRemediationOutcome RemediateAnalyzedEmails(OrganizationO365Settings settings, EmailRemediationRequest request)
        {
            return Provider.RemediateAnalyzedEmails(settings, request);
        }
        
        /// <summary>
        /// Same request and outcome pattern as remediation, and also synchronous within the
        /// request.
        /// </summary>
        [HttpPost]
        public EmailThreatSubmissionOutcome SubmitEmailThreat(OrganizationO365Settings settings, EmailThreatSubmissionRequest request)
        {
            return Provider.SubmitEmailThreat(settings, request);
        }
    }
}
