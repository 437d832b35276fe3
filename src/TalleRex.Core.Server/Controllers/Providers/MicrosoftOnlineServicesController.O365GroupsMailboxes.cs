/*
 * Exposes Microsoft Online Services operations as HTTP POST actions on the partial
 * MicrosoftOnlineServicesController, and each action hands its arguments straight to this.Provider
 * and returns what the provider gives back. The controller keeps no state of its own here. Every
 * action reads the same Provider member, so behavior, caching and errors all come from that
 * provider. The only local work is changing collection shapes: some results go through
 * ?.ToArray(), and some incoming arrays go through ?.ToList() where the provider takes lists. A
 * null result from the provider, or a null array from the caller, passes through as null and never
 * becomes an empty collection.
 */
namespace TalleRex.Core.Server.Controllers.Providers
{
    using Microsoft.AspNetCore.Mvc;
    using TalleRex.Providers.Base.ExchangeOnlineServices;
    using TalleRex.Providers.Base.HostedSolution;
    using TalleRex.Providers.Base.MicrosoftOnlineServices;
    using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
    using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
    using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
    using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
    using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// API controller for Microsoft Online Services operations
    /// </summary>
    public partial class MicrosoftOnlineServicesController : ApiControllerBase
    {
        /// <summary>
        /// Returns the provider's offer array as is. Year and month are not checked here, so a
        /// value such as month 13 reaches the provider unchanged.
        /// </summary>
        [HttpPost]
        public NewCommerceOffer[] GetNewCommerceOffers(int year, int month)
        {
            return this.Provider.GetNewCommerceOffers(year, month);
        }

        /// <summary>
        /// The market string is forwarded without any validation or change in this action.
        /// </summary>
        [HttpPost]
        public NewCommercePrice[] GetNewCommercePriceList(string market)
        {
            return this.Provider.GetNewCommercePriceList(market);
        }

        /// <summary>
        /// Settings and period are both passed through, and this action makes no copy of the
        /// returned array.
        /// </summary>
        [HttpPost]
        public M365AppUserDetail[] GetM365AppUsages(OrganizationO365Settings settings, M365AppUsagePeriod period)
        {
            return this.Provider.GetM365AppUsages(settings, period);
        }

        /// <summary>
        /// Looks up roles for one user. Both the user principal name and the Azure object id are
        /// forwarded, and the provider decides which of them it uses.
        /// </summary>
        [HttpPost]
        public O365UserRoles GetO365UserRoles(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            return this.Provider.GetO365UserRoles(orgSettings, userPrincipalName, azureObjectId);
        }

        /// <summary>
        /// Bulk form of GetO365UserRoles. The whole accounts array goes to the provider in one
        /// call, and one OrganizationUser array comes back in place of a single O365UserRoles.
        /// </summary>
        [HttpPost]
        public OrganizationUser[] GetO365UsersRoles(OrganizationO365Settings orgSettings, ExchangeAccount[] accounts)
        {
            return this.Provider.GetO365UsersRoles(orgSettings, accounts);
        }

        /// <summary>
        /// Writes the given role set for one user. The action returns nothing, so the caller knows
        /// it succeeded only because the provider threw no exception.
        /// </summary>
        [HttpPost]
        public void SetO365UserRoles(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId, O365UserRoles newRoles)
        {
            this.Provider.SetO365UserRoles(orgSettings, userPrincipalName, azureObjectId, newRoles);
        }

        /// <summary>
        /// ?.ToArray() enumerates the provider's result once, here. If the provider returns null,
        /// the caller gets null, not an empty array.
        /// </summary>
        [HttpPost]
        public ExchangeAccount[] GetAllO365Users(OrganizationO365Settings orgSettings)
        {
            return this.Provider.GetAllO365Users(orgSettings)?.ToArray();
        }

        /// <summary>
        /// Same null-preserving ?.ToArray() conversion as GetAllO365Users, applied to
        /// OrganizationUser results.
        /// </summary>
        [HttpPost]
        public OrganizationUser[] GetAllO365OrgUsers(OrganizationO365Settings orgSettings)
        {
            return this.Provider.GetAllO365OrgUsers(orgSettings)?.ToArray();
        }

        /// <summary>
        /// The SKU id array is forwarded exactly as given, and that includes null. The result gets
        /// the same ?.ToArray() conversion as the other user listings.
        /// </summary>
        [HttpPost]
        public OrganizationUser[] GetAllO365OrgUsersExtra(OrganizationO365Settings settings, string[] entraIdLicenseSkuIds)
        {
            return this.Provider.GetAllO365OrgUsersExtra(settings, entraIdLicenseSkuIds)?.ToArray();
        }

        /// <summary>
        /// Both member arrays are converted with ?.ToList(). A null array reaches the provider as a
        /// null list, and an empty array as an empty list. deleteUnmatchedUsers and onlyChecking
        /// are forwarded untouched, and any interplay between them happens in the provider.
        /// </summary>
        [HttpPost]
        public SyncGroupWithO365Result SyncGroupWithO365(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync, ExchangeAccount[] members, ExchangeAccount[] oldMembers, bool deleteUnmatchedUsers, bool onlyChecking)
        {
            return this.Provider.SyncGroupWithO365(orgSettings, groupToSync, members?.ToList(), oldMembers?.ToList(), deleteUnmatchedUsers, onlyChecking);
        }

        /// <summary>
        /// Takes only the settings and the group, while SyncGroupWithO365 also takes the current
        /// and old member arrays and two flags.
        /// </summary>
        [HttpPost]
        public void UnSyncGroupWithO365(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync)
        {
            this.Provider.UnSyncGroupWithO365(orgSettings, groupToSync);
        }

        /// <summary>
        /// This result goes through ?.ToArray(). GetO365SecurityGroups below returns the provider's
        /// array directly, without that conversion.
        /// </summary>
        [HttpPost]
        public OrganizationSecurityGroup[] GetAllO365Groups(OrganizationO365Settings orgSettings)
        {
            return this.Provider.GetAllO365Groups(orgSettings)?.ToArray();
        }

        [HttpPost]
        public OrganizationSecurityGroup[] GetO365SecurityGroups(OrganizationO365Settings orgSettings)
        {
            return this.Provider.GetO365SecurityGroups(orgSettings);
        }

        /// <summary>
        /// The group is passed by display name as a plain string. The member array is returned with
        /// no conversion.
        /// </summary>
        [HttpPost]
        public ExchangeAccount[] GetO365GroupMembers(OrganizationO365Settings orgSettings, string groupDisplayName)
        {
            return this.Provider.GetO365GroupMembers(orgSettings, groupDisplayName);
        }

        /// <summary>
        /// The single string argument is forwarded untouched, and the result is the provider's
        /// string array of ids.
        /// </summary>
        [HttpPost]
        public string[] GetO365GroupTransitiveMemberIds(OrganizationO365Settings orgSettings, string groupDisplayNameOrId)
        {
            return this.Provider.GetO365GroupTransitiveMemberIds(orgSettings, groupDisplayNameOrId);
        }

        [HttpPost]
        public OrganizationSecurityGroup[] GetO365DistributionListGroups(OrganizationO365Settings orgSettings)
        {
            return this.Provider.GetO365DistributionListGroups(orgSettings);
        }

        /// <summary>
        /// Removal takes the same three arguments as AddUserToO365Group below, so one group and one
        /// account identify the change in both directions.
        /// </summary>
        [HttpPost]
        public void RemoveUserFromO365Group(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync, ExchangeAccount account)
        {
            this.Provider.RemoveUserFromO365Group(orgSettings, groupToSync, account);
        }

        /// <summary>
        /// Counterpart of RemoveUserFromO365Group. Like it, this action returns nothing, and a
        /// provider exception is the only sign of failure.
        /// </summary>
        [HttpPost]
        public void AddUserToO365Group(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync, ExchangeAccount account)
        {
            this.Provider.AddUserToO365Group(orgSettings, groupToSync, account);
        }

        /// <summary>
        /// Awaits the provider's task, so a fault in that task surfaces as an exception from this
        /// action, not as a faulted result object.
        /// </summary>
        [HttpPost]
        public async Task<MsolAccountLicense[]> GetAllAssignedLicenses(OrganizationO365Settings settings)
        {
            return await this.Provider.GetAllAssignedLicenses(settings);
        }

        /// <summary>
        /// Returns the provider's boolean verbatim. The controller does no credential handling of
        /// its own.
        /// </summary>
        [HttpPost]
        public bool CheckAccountCredentials(string username, string password)
        {
            return this.Provider.CheckAccountCredentials(username, password);
        }

        /// <summary>
        /// The cache actions from here on only delegate to the provider. Nothing is cached in the
        /// controller itself.
        /// </summary>
        [HttpPost]
        public void ClearCache()
        {
            this.Provider.ClearCache();
        }

        /// <summary>
        /// Delegates to the provider's own removal of expired entries. Nothing is removed in this
        /// action itself.
        /// </summary>
        [HttpPost]
        public void ClearExpiredItemsOfCache()
        {
            this.Provider.ClearExpiredItemsOfCache();
        }

        /// <summary>
        /// Returns the provider's count as an int. A value of 0 is passed back as is.
        /// </summary>
        [HttpPost]
        public int CountOfCachedItems()
        {
            return this.Provider.CountOfCachedItems();
        }

        /// <summary>
        /// The only cache action that takes an argument. The credentials object is forwarded to the
        /// provider, which removes the matching item.
        /// </summary>
        [HttpPost]
        public void ClearItemFromCache(ExchangeOnlineCredentials credentials)
        {
            this.Provider.ClearItemFromCache(credentials);
        }

        /// <summary>
        /// userPrincipalName defaults to null, so when a caller omits it the provider receives
        /// null. The result then gets the null-preserving ?.ToArray() conversion.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxTableItem[] GetExchangeOnlineMailBoxes(ExchangeOnlineCredentials credentials, string userPrincipalName = null)
        {
            return this.Provider.GetExchangeOnlineMailBoxes(credentials, userPrincipalName)?.ToArray();
        }

        /// <summary>
        /// Takes only a tenant id, while the other mailbox reads in this class take
        /// ExchangeOnlineCredentials.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxTableItem[] GetExchangeOnlineMailBoxesFromGraph(string tenantId)
        {
            return this.Provider.GetExchangeOnlineMailBoxesFromGraph(tenantId)?.ToArray();
        }

        /// <summary>
        /// Public folders come back through the same ?.ToArray() conversion as the mailbox
        /// listings.
        /// </summary>
        [HttpPost]
        public ExchangeOnlinePublicFolder[] GetExchangeOnlinePublicFolders(ExchangeOnlineCredentials credentials)
        {
            return this.Provider.GetExchangeOnlinePublicFolders(credentials)?.ToArray();
        }

        /// <summary>
        /// Reads return ExchangeOnlineMailboxGeneral, while CreateMailbox and
        /// SetMailboxGeneralInformation below take the different ExchangeOnlineMailboxShortGeneral
        /// type.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxGeneral GetMailboxGeneralInformation(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return this.Provider.GetMailboxGeneralInformation(credentials, mailboxName);
        }
        /// <summary>
        /// The password and general information are forwarded with the mailbox name in one provider
        /// call.
        /// </summary>
        [HttpPost]
        public void CreateMailbox(ExchangeOnlineCredentials credentials, string mailboxName, string password, ExchangeOnlineMailboxShortGeneral generalInformation)
        {
            this.Provider.CreateMailbox(credentials, mailboxName, password, generalInformation);
        }

        [HttpPost]
        public void SetMailboxGeneralInformation(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxShortGeneral generalInformation)
        {
            this.Provider.SetMailboxGeneralInformation(credentials, mailboxName, generalInformation);
        }

        /// <summary>
        /// One flag drives both directions: true and false are both forwarded unchanged to the
        /// provider.
        /// </summary>
        [HttpPost]
        public void HideFromAddressLists(ExchangeOnlineCredentials credentials, string mailboxName, bool hide)
        {
            this.Provider.HideFromAddressLists(credentials, mailboxName, hide);
        }

        /// <summary>
        /// Paired with SetMailBoxContactInformation below, and both use
        /// ExchangeOnlineMailboxContactInformation for reading and writing.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxContactInformation GetMailBoxContactInformation(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return this.Provider.GetMailBoxContactInformation(credentials, mailboxName);
        }

        [HttpPost]
        public void SetMailBoxContactInformation(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxContactInformation contactInformation)
        {
            this.Provider.SetMailBoxContactInformation(credentials, mailboxName, contactInformation);
        }

        /// <summary>
        /// Only a setter exists in this controller for custom attributes, and it takes an
        /// ExchangeOnlineMailBoxCustomAttributes object.
        /// </summary>
        [HttpPost]
        public void SetMailBoxCustomAttributes(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailBoxCustomAttributes attributes)
        {
            this.Provider.SetMailBoxCustomAttributes(credentials, mailboxName, attributes);
        }

        /// <summary>
        /// Paired with SetMailBoxMailTip below, and both use ExchangeOnlineMailboxMailTips.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxMailTips GetMailBoxMailTip(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return this.Provider.GetMailBoxMailTip(credentials, mailboxName);
        }

        [HttpPost]
        public void SetMailBoxMailTip(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxMailTips mailtip)
        {
            this.Provider.SetMailBoxMailTip(credentials, mailboxName, mailtip);
        }

        /// <summary>
        /// The argument order differs from the neighbouring mailbox actions. Credentials come last
        /// here and in SetForwardingAddress, and first elsewhere.
        /// </summary>
        [HttpPost]
        public void SetMailboxType(string identity, string accountType, ExchangeOnlineCredentials credentials)
        {
            this.Provider.SetMailboxType(identity, accountType, credentials);
        }

        /// <summary>
        /// All three forwarding values and both flags are forwarded untouched, whichever
        /// combination is set.
        /// </summary>
        [HttpPost]
        public void SetForwardingAddress(string accountName, bool enableForwarding, string forwardingAccountName, string forwardingSmtpAddress, bool forwardToBoth, ExchangeOnlineCredentials credentials)
        {
            this.Provider.SetForwardingAddress(accountName, enableForwarding, forwardingAccountName, forwardingSmtpAddress, forwardToBoth, credentials);
        }

        [HttpPost]
        public ExchangeOnlineEmailAddress[] GetMailboxEmailAddress(ExchangeOnlineCredentials credentials, string identity)
        {
            return this.Provider.GetMailboxEmailAddress(credentials, identity)?.ToArray();
        }

        /// <summary>
        /// Batch form of GetMailboxEmailAddress. All identities go to the provider in one call, and
        /// their addresses come back together in one array.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineEmailAddress[] GetMailboxesEmailAddress(ExchangeOnlineCredentials credentials, string[] identities)
        {
            return this.Provider.GetMailboxesEmailAddress(credentials, identities)?.ToArray();
        }

        /// <summary>
        /// The address array is converted with ?.ToList() before the provider call. A null array is
        /// forwarded as null and an empty array as an empty list.
        /// </summary>
        [HttpPost]
        public void SetMailBoxAddresses(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineEmailAddress[] addresses)
        {
            this.Provider.SetMailBoxAddresses(credentials, identity, addresses?.ToList());
        }

        /// <summary>
        /// Adds one address with an explicit recipient type, while SetMailBoxAddresses passes a
        /// whole list.
        /// </summary>
        [HttpPost]
        public void AddMailBoxAddress(ExchangeOnlineCredentials credentials, string identity, string address, ExchangeOnlineRecipientType recipientType)
        {
            this.Provider.AddMailBoxAddress(credentials, identity, address, recipientType);
        }

        [HttpPost]
        public ExchangeOnlineMailboxOrganization GetMailboxOrganization(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return this.Provider.GetMailboxOrganization(credentials, mailboxName);
        }

        /// <summary>
        /// Reads return ExchangeOnlineMailboxOrganization, while writes take the separate
        /// ExchangeOnlineMailboxOrganizationUpdate type.
        /// </summary>
        [HttpPost]
        public void SetMailboxOrganization(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxOrganizationUpdate organization)
        {
            this.Provider.SetMailboxOrganization(credentials, mailboxName, organization);
        }

        [HttpPost]
        public ExchangeOnlineMailboxUsage GetMailboxUsage(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return this.Provider.GetMailboxUsage(credentials, mailboxName);
        }

        [HttpPost]
        public void RemoveMailboxFromSendAsPermissions(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            this.Provider.RemoveMailboxFromSendAsPermissions(credentials, mailboxName);
        }

        /// <summary>
        /// The group assignment and eligibility reads below return the provider's objects without
        /// conversion.
        /// </summary>
        [HttpPost]
        public GroupAssignment[] GetGroupAssignmentInstances(OrganizationO365Settings settings, string groupId)
        {
            return this.Provider.GetGroupAssignmentInstances(settings, groupId);
        }

        /// <summary>
        /// Narrows the lookup to one user principal within the group, returning a single
        /// GroupAssignment and not an array.
        /// </summary>
        [HttpPost]
        public GroupAssignment GetGroupAssignmentInstance(OrganizationO365Settings settings, string groupId, string userPrincipalId)
        {
            return this.Provider.GetGroupAssignmentInstance(settings, groupId, userPrincipalId);
        }

        [HttpPost]
        public GroupAssignment[] GetGroupEligibilityInstances(OrganizationO365Settings settings, string groupId)
        {
            return this.Provider.GetGroupEligibilityInstances(settings, groupId);
        }

        /// <summary>
        /// Keyed by the user's Azure object id, while the other eligibility read is keyed by group
        /// id.
        /// </summary>
        [HttpPost]
        public GroupAssignment[] GetUserGroupEligibilityInstances(OrganizationO365Settings settings, string azureObjectId)
        {
            return this.Provider.GetUserGroupEligibilityInstances(settings, azureObjectId);
        }

        /// <summary>
        /// endDateTime is nullable, so a caller that gives no end sends null through to the
        /// provider.
        /// </summary>
        [HttpPost]
        public void CreateGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            this.Provider.CreateGroupAssignment(settings, userPrincipalId, groupId, justification, startDateTime, endDateTime);
        }

        [HttpPost]
        public void UpdateGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            this.Provider.UpdateGroupAssignment(settings, userPrincipalId, groupId, justification, startDateTime, endDateTime);
        }

        /// <summary>
        /// Uses its own action name for the duration form and calls the provider's
        /// UpdateGroupAssignment overload that takes an int count of minutes in place of start and
        /// end times; for example, 60 is forwarded as 60.
        /// </summary>
        [HttpPost]
        public void UpdateGroupAssignmentWithDuration(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, int durationInMinutes)
        {
            this.Provider.UpdateGroupAssignment(settings, userPrincipalId, groupId, justification, durationInMinutes);
        }

        [HttpPost]
        public void CreateGroupEligibility(OrganizationO365Settings settings, string userPrincipalId, string groupId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            this.Provider.CreateGroupEligibility(settings, userPrincipalId, groupId, justification, startDateTime, endDateTime);
        }

        /// <summary>
        /// Removal needs only the principal and group ids, with no justification.
        /// </summary>
        [HttpPost]
        public void RemoveGroupEligibility(OrganizationO365Settings settings, string userPrincipalId, string groupId)
        {
            this.Provider.RemoveGroupEligibility(settings, userPrincipalId, groupId);
        }

        [HttpPost]
        public void RemoveGroupAssignment(OrganizationO365Settings settings, string userPrincipalId, string groupId)
        {
            this.Provider.RemoveGroupAssignment(settings, userPrincipalId, groupId);
        }

        /// <summary>
        /// Returns the provider's boolean for the given identity.
        /// </summary>
        [HttpPost]
        public bool GetDkimSigningConfigEnabled(ExchangeOnlineCredentials credentials, string identity)
        {
            return this.Provider.GetDkimSigningConfigEnabled(credentials, identity);
        }

        /// <summary>
        /// Every data collection rule action here takes the subscription id as its last argument.
        /// </summary>
        [HttpPost]
        public string UpdateDataCollectionRule(OrganizationO365Settings o365Settings, UpdateDataCollectionRuleRequest request, string subscriptionId)
        {
            return this.Provider.UpdateDataCollectionRule(o365Settings, request, subscriptionId);
        }
        [HttpPost]
        public DataCollectionRuleModel[] GetDataCollectionRules(OrganizationO365Settings o365Settings, string resourceGroup, string subscriptionId)
        {
            return this.Provider.GetDataCollectionRules(o365Settings, resourceGroup, subscriptionId);
        }
        [HttpPost]
        public AssociateDataCollectionRuleResponse AssociateDataCollectionRule(OrganizationO365Settings o365Settings, AssociateDataCollectionRuleRequest request, string subscriptionId)
        {
            return this.Provider.AssociateDataCollectionRule(o365Settings, request, subscriptionId);
        }

        /// <summary>
        /// Removes by resource group name, while RemoveDataCollectionRuleAssociation below takes an
        /// object id.
        /// </summary>
        [HttpPost]
        public void RemoveDataCollectionRuleAssociations(OrganizationO365Settings o365Settings, string resourceGroupName, string subscriptionId)
        {
            this.Provider.RemoveDataCollectionRuleAssociations(o365Settings, resourceGroupName, subscriptionId);
        }

        [HttpPost]
        public void RemoveDataCollectionRule(OrganizationO365Settings o365Settings, string ruleName, string resourceGroupName, string subscriptionId)
        {
            this.Provider.RemoveDataCollectionRule(o365Settings, ruleName, resourceGroupName, subscriptionId);
        }

        [HttpPost]
        public void RemoveDataCollectionRuleAssociation(OrganizationO365Settings o365Settings, string objectId, string subscriptionId)
        {
            this.Provider.RemoveDataCollectionRuleAssociation(o365Settings, objectId, subscriptionId);
        }

        /// <summary>
        /// Awaits the provider so that errors come back as exceptions from this action.
        /// </summary>
        [HttpPost]
        public async Task<CustomerSnapshotReportScoresModel> GetCustomerSnapshotReportData(OrganizationO365Settings o365Settings)
        {
            return await this.Provider.GetCustomerSnapshotReportData(o365Settings);
        }

        /// <summary>
        /// The day count and status are nullable and the vendor string may be null. All three go
        /// through unchanged, so the provider decides what an absent filter means.
        /// </summary>
        [HttpPost]
        public SecurityAlertsModel GetSecurityAlerts(OrganizationO365Settings settings, int? startWithinLastXDays, string vendorProvider, SecurityAlertStatus? status)
        {
            return this.Provider.GetSecurityAlerts(settings, startWithinLastXDays, vendorProvider, status);
        }

        [HttpPost]
        public SecurityAlert GetSecurityAlertById(OrganizationO365Settings settings, string alertId)
        {
            return this.Provider.GetSecurityAlertById(settings, alertId);
        }

        /// <summary>
        /// The new status travels inside the SecurityAlertUpdateStatusModel and is forwarded as one
        /// object.
        /// </summary>
        [HttpPost]
        public void UpdateSecurityAlertStatus(OrganizationO365Settings settings, SecurityAlertUpdateStatusModel securityAlertUpdateStatusModel)
        {
            this.Provider.UpdateSecurityAlertStatus(settings, securityAlertUpdateStatusModel);
        }

        /// <summary>
        /// The action name has no Async suffix, yet it calls GetUserAuthMethodsAsync, and the
        /// return type is written fully qualified.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.AuthMethod[]> GetUserAuthMethods(OrganizationO365Settings settings, string userPrincipalName)
        {
            return await this.Provider.GetUserAuthMethodsAsync(settings, userPrincipalName);
        }

        /// <summary>
        /// Returns the EmailAuthMethod that the provider's task produces, after awaiting it.
        /// </summary>
        [HttpPost]
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.EmailAuthMethod> CreateEmailAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string emailAddress)
        {
            return await this.Provider.CreateEmailAuthMethodAsync(settings, userPrincipalName, emailAddress);
        }

        /// <summary>
        /// The returned Task completes only when the provider's deletion task completes.
        /// </summary>
        [HttpPost]
        public async Task DeleteEmailAuthMethod(OrganizationO365Settings settings, string userPrincipalName, string emailMethodId)
        {
            await this.Provider.DeleteEmailAuthMethodAsync(settings, userPrincipalName, emailMethodId);
        }
    }
}
