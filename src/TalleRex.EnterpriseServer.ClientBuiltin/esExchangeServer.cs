/*
 * Wraps the operations of esExchangeServerController for organizations, accounts and mailboxes,
 * contacts, distribution lists, public folders, mailbox plans, retention tags, mailbox and
 * transport rules, disclaimers, signatures, mobile devices, sender routes, external logins,
 * dynamic groups and email security in task-returning methods. Most members capture their
 * arguments in a lambda, run it on the thread pool with Task.Run and await it. A few await a task
 * that the controller returns itself. Sequence results are copied with ToArray after the call
 * finishes. The one controller built in the constructor is the only shared state, and no member
 * takes a cancellation token, so a call that has started runs to completion.
 */
using System;
using System.Linq;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using TalleRex.Providers.Base.ResultObjects;
using System.Data;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Base.Defer;
using TalleRex.EnterpriseServer.Code.Common;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin;

/// <summary>
/// Async front for esExchangeServerController. Most members run the blocking controller call on a
/// thread-pool thread with Task.Run and await it, so the caller's thread is not held during
/// provider or database work. Exceptions from the controller come back through the returned task.
/// </summary>
public class esExchangeServer
{
    /// <summary>
    /// The only state; every member forwards to it. This class adds no locking, so calls made at
    /// the same time run at the same time on the shared controller.
    /// </summary>
    private readonly esExchangeServerController _base;

    /// <summary>
    /// All dependencies are handed to the wrapped controller as they are; this class keeps none of
    /// them itself.
    /// </summary>
    public esExchangeServer(
        IExchangeServerController exchangeServerController,
        ITaskManager taskManager,
        IDataProvider dataProvider,
        Defer<IBackgroundController> backgroundController,
        SecurityContext securityContext)
    {
        // Target-typed new builds a controller that this instance alone holds. Two
        // esExchangeServer objects never share a controller through this field, although the
        // dependencies passed in may be the same objects for both.
        _base = new(exchangeServerController, taskManager, dataProvider, backgroundController, securityContext);
    }
    /// <summary>
    /// Results that the controller returns as a sequence are copied into an array after the await,
    /// so callers get an array. A null result would throw ArgumentNullException from ToArray.
    /// </summary>
    public async Task<ExchangeRMSTemplate[]> GetRMSTemplateAsync(int itemId) =>
        (await Task.Run(() => _base.GetRMSTemplate(itemId))).ToArray();
    /// <summary>
    /// Follows the same pattern as GetRMSTemplateAsync. ToArray builds a new array even when the
    /// controller's sequence already is one, so callers can change the result without touching
    /// anything the controller keeps.
    /// </summary>
    public async Task<ExchangeOMEConfiguration[]> GetOMEConfigurationAsync(int itemId) =>
        (await Task.Run(() => _base.GetOMEConfiguration(itemId))).ToArray();
    /// <summary>
    /// Uses the same await-then-ToArray shape. An empty sequence from the controller becomes a
    /// zero-length array, not null.
    /// </summary>
    public async Task<ExchangeDataClassification[]> GetDataClassificationAsync(int itemId) =>
        (await Task.Run(() => _base.GetDataClassification(itemId))).ToArray();
    /// <summary>
    /// Outbound connectors are read by itemId only, with the same array copy after the await.
    /// </summary>
    public async Task<ExchangeOutboundConnector[]> GetOutboundConnectorAsync(int itemId) =>
        (await Task.Run(() => _base.GetOutboundConnector(itemId))).ToArray();

    /// <summary>
    /// Paging arguments go through untouched; startRow and maximumRows are given their meaning by
    /// the controller.
    /// </summary>
    public async Task<DataSet> GetRawExchangeOrganizationsPagedAsync(
        int packageId, bool recursive,
        string filterColumn, string filterValue,
        string sortColumn, int startRow, int maximumRows) =>
        await Task.Run(
            () => _base.GetRawExchangeOrganizationsPaged(
                packageId, recursive,
                filterColumn, filterValue,
                sortColumn,
                startRow,
                maximumRows)
            );

    /// <summary>
    /// Takes the same seven paging and filter arguments as the raw variant, in the same order. It
    /// returns the typed OrganizationsPaged instead of a DataSet, so both can be served from one
    /// set of UI inputs.
    /// </summary>
    public async Task<OrganizationsPaged> GetExchangeOrganizationsPagedAsync(
        int packageId, bool recursive,
        string filterColumn, string filterValue,
        string sortColumn, int startRow, int maximumRows) =>
        await Task.Run(
            () => _base.GetExchangeOrganizationsPaged(
                packageId, recursive,
                filterColumn, filterValue,
                sortColumn,
                startRow,
                maximumRows)
            );

    /// <summary>
    /// ToArray runs on the awaiting side, after the background call has finished.
    /// </summary>
    public async Task<Organization[]> GetExchangeOrganizationsAsync(int packageId,
            bool recursive) =>
        (await Task.Run(
            () => _base.GetExchangeOrganizations(packageId, recursive))).ToArray();

    /// <summary>
    /// There is no null check on either side of the call, so whatever the controller returns for an
    /// unknown itemId, null included, becomes the task's result.
    /// </summary>
    public async Task<Organization> GetOrganizationAsync(int itemId) =>
        await Task.Run(
            () => _base.GetOrganization(itemId));

    /// <summary>
    /// login is forwarded without trimming or case changes, so any normalisation happens in the
    /// controller or not at all.
    /// </summary>
    public async Task<Organization> GetOrganizationByLoginAsync(string login) =>
        await Task.Run(
            () => _base.GetOrganizationByLogin(login));

    /// <summary>
    /// The Guid is a value type, captured by value when the lambda is created. A later change to
    /// the caller's variable does not reach the background call.
    /// </summary>
    public async Task<Organization> GetOrganizationByDeviceGuidAsync(Guid deviceGuid) =>
        await Task.Run(
            () => _base.GetOrganizationByDeviceGuid(deviceGuid));

    /// <summary>
    /// This and the ByOrganization variant below both take a single itemId. Any difference between
    /// their results comes from the controller, not from this wrapper.
    /// </summary>
    public async Task<OrganizationStatistics> GetOrganizationStatisticsAsync(int itemId) =>
        await Task.Run(
            () => _base.GetOrganizationStatistics(itemId));

    public async Task<OrganizationStatistics> GetOrganizationStatisticsByOrganizationAsync(int itemId) =>
        await Task.Run(
            () => _base.GetOrganizationStatisticsByOrganization(itemId));

    /// <summary>
    /// The int result is handed back without interpretation. Because no token is accepted,
    /// abandoning the returned task does not stop a delete that is already running.
    /// </summary>
    public async Task<int> DeleteOrganizationAsync(int itemId) =>
        await Task.Run(
            () => _base.DeleteOrganization(itemId));

    /// <summary>
    /// Returns a whole Organization, from which the caller reads the limit fields. The wrapper does
    /// not pick them out.
    /// </summary>
    public async Task<Organization> GetOrganizationStorageLimitsAsync(int itemId) =>
        await Task.Run(
            () => _base.GetOrganizationStorageLimits(itemId));

    /// <summary>
    /// The three size values and the retention days are forwarded unconverted, in the units the
    /// controller expects. applyToMailboxes is last, so a misplaced bool still compiles, because it
    /// is the only bool here.
    /// </summary>
    public async Task<int> SetOrganizationStorageLimitsAsync(int itemId,
            int issueWarningKB, int prohibitSendKB, int prohibitSendReceiveKB,
            int keepDeletedItemsDays, bool applyToMailboxes) =>
        await Task.Run(
            () => _base.SetOrganizationStorageLimits(
                itemId, issueWarningKB, prohibitSendKB, prohibitSendReceiveKB,
                keepDeletedItemsDays, applyToMailboxes)
            );
    /// <summary>
    /// No ToArray here, so the controller's result type is returned as it is.
    /// </summary>
    public async Task<ExchangeItemStatistics[]> GetMailboxesStatisticsAsync(int itemId) =>
        await Task.Run(() => _base.GetMailboxesStatistics(itemId));

    /// <summary>
    /// The account is addressed by the pair (itemId, accountId), as in most mailbox members below.
    /// </summary>
    public async Task<ExchangeMailboxStatistics> GetMailboxStatisticsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetMailboxStatistics(itemId, accountId));

    /// <summary>
    /// Runs the calculation on a pool thread. An awaiting caller's thread stays free however long
    /// the controller takes, but that pool thread stays busy for the full duration.
    /// </summary>
    public async Task<int> CalculateOrganizationDiskspaceAsync(int itemId) =>
        await Task.Run(
            () => _base.CalculateOrganizationDiskspace(itemId));

    /// <summary>
    /// Returns the policy object the controller builds. Compare it with the flattened setter below,
    /// which takes each field as a separate argument.
    /// </summary>
    public async Task<ExchangeActiveSyncPolicy> GetActiveSyncPolicyAsync(int itemId) =>
        await Task.Run(
            () => _base.GetActiveSyncPolicy(itemId));

    /// <summary>
    /// Sixteen settings follow itemId, with runs of adjacent bools and ints. The lambda passes them
    /// positionally in exactly the declared order, so any reordering must change both lists
    /// together.
    /// </summary>
    public async Task<int> SetActiveSyncPolicyAsync(int itemId,
        bool allowNonProvisionableDevices, bool attachmentsEnabled,
        int maxAttachmentSizeKB, bool uncAccessEnabled, bool wssAccessEnabled,
        bool devicePasswordEnabled, bool alphanumericPasswordRequired,
        bool passwordRecoveryEnabled, bool deviceEncryptionEnabled, bool allowSimplePassword,
        int maxPasswordFailedAttempts, int minPasswordLength, int inactivityLockMin,
        int passwordExpirationDays, int passwordHistory, int refreshInteval) =>
        await Task.Run(
            () => _base.SetActiveSyncPolicy(
                itemId, allowNonProvisionableDevices, attachmentsEnabled,
                maxAttachmentSizeKB, uncAccessEnabled, wssAccessEnabled,
                devicePasswordEnabled, alphanumericPasswordRequired,
                passwordRecoveryEnabled, deviceEncryptionEnabled, allowSimplePassword,
                maxPasswordFailedAttempts, minPasswordLength, inactivityLockMin,
                passwordExpirationDays, passwordHistory, refreshInteval));
    /// <summary>
    /// Takes no arguments. The scope of "all" is decided by the controller, and the result is
    /// copied to an array after the await.
    /// </summary>
    public async Task<ExchangeOrganizationExt[]> GetAllExchangeOrganizationsAsync() =>
        (await Task.Run(() => _base.GetAllExchangeOrganizations())).ToArray();

    /// <summary>
    /// domainId goes to the controller unchanged. Its int result is returned as is.
    /// </summary>
    public async Task<int> AddAcceptedDomainAsync(int itemId, int domainId) =>
        await Task.Run(() => _base.AddAcceptedDomain(itemId, domainId));

    /// <summary>
    /// Returns the controller's string unchanged. An empty or null value is not replaced with a
    /// default here.
    /// </summary>
    public async Task<string> GetAutodiscoverRedirectServerFqdnAsync(int itemId) =>
        await Task.Run(() => _base.GetAutodiscoverRedirectServerFqdn(itemId));

    public async Task<ServerInfo> GetServerInfoAsync(int itemId) =>
        await Task.Run(() => _base.GetServerInfo(itemId));

    /// <summary>
    /// Mirrors AddAcceptedDomainAsync, with the same (itemId, domainId) pair.
    /// </summary>
    public async Task<int> DeleteAuthoritativeDomainAsync(int itemId, int domainId) =>
        await Task.Run(() => _base.DeleteAuthoritativeDomain(itemId, domainId));
    /// <summary>
    /// populateEmailSecurity is an optional parameter defaulting to false, so callers that leave it
    /// out do not ask for email security data.
    /// </summary>
    public async Task<ExchangeAccountsPaged> GetAccountsPagedAsync(int itemId,
        string accountTypes, string filterColumn, string filterValue,
        string sortColumn, int startRow,
        int maximumRows, bool archiving, int organizationLocationId, bool populateEmailSecurity = false) =>
        await Task.Run(
            () => _base.GetAccountsPaged(itemId, accountTypes, filterColumn, filterValue,
                                    sortColumn, startRow, maximumRows, archiving, organizationLocationId, populateEmailSecurity));
    /// <summary>
    /// accountType is one enum value. SearchAccountsByTypesAsync accepts several types at once.
    /// </summary>
    public async Task<ExchangeAccount[]> GetAccountsAsync(int itemId,
        ExchangeAccountType accountType) =>
        (await Task.Run(() => _base.GetAccounts(itemId, accountType))).ToArray();

    /// <summary>
    /// Filters by plan in the controller. The result is copied to an array like the other account
    /// lists.
    /// </summary>
    public async Task<ExchangeAccount[]> GetExchangeAccountByMailboxPlanIdAsync(int itemId, int mailboxPlanId) =>
        (await Task.Run(() => _base.GetExchangeAccountByMailboxPlanId(itemId, mailboxPlanId))).ToArray();

    /// <summary>
    /// Seven include flags in a row share the bool type, so a swap compiles silently. The lambda
    /// passes them in the declared order, after itemId and userId.
    /// </summary>
    public async Task<ExchangeAccount[]> SearchAccountsAsync(int itemId,
        int userId, bool includeMailboxes,
        bool includeSharedMailboxes, bool includeContacts, bool includeDistributionLists,
        bool includeRooms, bool includeEquipment, bool includeSecurityGroups,
        string filterColumn, string filterValue, string sortColumn) =>
        (await Task.Run(
            () => _base.SearchAccounts(
                itemId, userId, includeMailboxes,
                includeSharedMailboxes, includeContacts, includeDistributionLists,
                includeRooms, includeEquipment, includeSecurityGroups,
                filterColumn, filterValue, sortColumn))).ToArray();
    /// <summary>
    /// The types array is handed over as the same instance, not copied, and the lambda reads it
    /// when the pool thread runs. Callers should leave it unchanged until the task completes.
    /// </summary>
    public async Task<ExchangeAccount[]> SearchAccountsByTypesAsync(int itemId,
        ExchangeAccountType[] types,
        string filterColumn, string filterValue, string sortColumn) =>
        (await Task.Run(
            () => _base.SearchAccountsByTypes(itemId, types,
                                    filterColumn, filterValue, sortColumn))).ToArray();

    /// <summary>
    /// Single-account fetch. The result is not copied or checked.
    /// </summary>
    public async Task<ExchangeAccount> GetAccountAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetAccount(itemId, accountId));

    /// <summary>
    /// Keyed by user principal name instead of itemId and accountId. Nothing comes back except
    /// completion or an exception on the task.
    /// </summary>
    public async Task UpdateAccountStatusAsync(string userPrincipalName, ExchangeAccountStatus status) =>
        await Task.Run(() => _base.UpdateAccountStatus(userPrincipalName, status));

    /// <summary>
    /// Looks the account up by name alone, with no organization item to narrow the search.
    /// </summary>
    public async Task<ExchangeAccount> GetAccountByAccountNameWithoutItemIdAsync(string accountName) =>
        await Task.Run(() => _base.GetAccountByAccountNameWithoutItemId(accountName));
    public async Task<FullExchangeAccount> GetUserByAccountNameAsync(string accountName) =>
        await Task.Run(() => _base.GetUserByAccountName(accountName));
    /// <summary>
    /// Unlike GetAccountsAsync there is no ToArray here. This compiles only because the
    /// controller's return value is already assignable to ExchangeAccount[].
    /// </summary>
    public async Task<ExchangeAccount[]> GetAccountsByAccountNameAsync(string userPrincipalName) =>
        await Task.Run(() => _base.GetAccountsByAccountName(userPrincipalName));
    /// <summary>
    /// Returns the SimpleExchangeAccount shape, not the full account types used by the neighbouring
    /// lookups.
    /// </summary>
    public async Task<SimpleExchangeAccount> GetSharedFoldersUserByAccountNameAsync(string accountName) =>
        await Task.Run(() => _base.GetSharedFoldersUserByAccountName(accountName));

    /// <summary>
    /// The lookup pairs an account type with a primary address. The address string is passed
    /// unchanged, with no case folding here.
    /// </summary>
    public async Task<ExchangeAccount> SearchAccountAsync(ExchangeAccountType accountType,
        string primaryEmailAddress) =>
        await Task.Run(() => _base.SearchAccount(accountType, primaryEmailAddress));
    /// <summary>
    /// The bool comes straight from the controller. The credentials are only captured by the lambda
    /// and not stored by this class.
    /// </summary>
    public async Task<bool> CheckAccountCredentialsAsync(int itemId, string email, string password) =>
        await Task.Run(() => _base.CheckAccountCredentials(itemId, email, password));

    /// <summary>
    /// directory and file go to the controller as separate strings. No path is combined or checked
    /// here, and the returned task carries no result.
    /// </summary>
    public async Task GenerateDistributionListReportAsync(int itemId, string accountTypes, int packageID, string directory, string file) =>
        await Task.Run(() => _base.GenerateDistributionListReport(itemId, accountTypes, packageID, directory, file));
    /// <summary>
    /// A null accountType (the default) is passed on as null; what null means is up to the
    /// controller.
    /// </summary>
    public async Task<int> GetAccountsCountAsync(int itemId, ExchangeAccountType? accountType = default) =>
        await Task.Run(() => _base.GetAccountsCount(itemId, accountType));
    /// <summary>
    /// The parameter order must match the controller's CreateMailbox exactly. Many neighbouring
    /// arguments share a type, so a swap still compiles.
    /// </summary>
    public async Task<int> CreateMailboxAsync(int itemId,
            int accountId, ExchangeAccountType accountType,
            string accountName, string displayName, string name, string domain, string password,
            string alternateEmailAddress, bool sendSetupInstructions,
            string setupInstructionMailAddress, int mailboxPlanId, int archivedPlanId,
            string subscriberNumber, bool EnableArchiving,
            bool isO365Account, bool sendWelcomeNewUserLetter, string emailWelcomeNewUserLetter, string twoFactorProvider, int? deviceProfileOverride
            ) =>
        await Task.Run(() =>
                    _base.CreateMailbox(itemId,
                                        accountId,
                                        accountType,
                                        accountName,
                                        displayName,
                                        name,
                                        domain,
                                        password,
                                        alternateEmailAddress,
                                        sendSetupInstructions,
                                        setupInstructionMailAddress,
                                        mailboxPlanId,
                                        archivedPlanId,
                                        subscriberNumber,
                                        EnableArchiving,
                                        isO365Account,
                                        sendWelcomeNewUserLetter,
                                        emailWelcomeNewUserLetter,
                                        twoFactorProvider,
                                        deviceProfileOverride)
                                    );

    /// <summary>
    /// The model type is written with its full namespace because that namespace is not in the using
    /// list.
    /// </summary>
    public async Task<int> CreateMailboxTaskAsync(
        TalleRex.EnterpriseServer.Base.Scheduling.Models.CreateUserTaskExecuteDataModel arg) =>
        await Task.Run(() => _base.CreateMailboxTask(arg));
    /// <summary>
    /// Fully deletes the account. Compare SetDeletedMailboxAsync and DisableMailboxAsync, which
    /// take the same ids but call other controller methods.
    /// </summary>
    public async Task<int> DeleteMailboxAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.DeleteMailbox(itemId, accountId));

    /// <summary>
    /// forwardings is converted with ToList before the background task runs; a null array throws
    /// ArgumentNullException there, which faults the returned task instead of reaching the
    /// controller.
    /// </summary>
    public async Task<int> DisableMailboxAsync(int itemId, int accountId,
        ExchangeMailForwarding[] forwardings, bool export) =>
        await Task.Run(() => _base.DisableMailbox(itemId, accountId, forwardings.ToList(), export));
    public async Task<ExchangeMailbox> GetMailboxAdvancedSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetMailboxAdvancedSettings(itemId, accountId));
    /// <summary>
    /// accountIds is passed as the same array instance. The result is returned without a ToArray
    /// copy.
    /// </summary>
    public async Task<ExchangeMailbox[]> GetMailboxAdvancedSettingsByIdsAsync(int itemId, int[] accountIds) =>
        await Task.Run(() => _base.GetMailboxAdvancedSettingsByIds(itemId, accountIds));

    /// <summary>
    /// Reads the general settings that SetMailboxGeneralSettingsAsync writes.
    /// </summary>
    public async Task<ExchangeMailbox> GetMailboxGeneralSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetMailboxGeneralSettings(itemId, accountId));
    /// <summary>
    /// The mailbox is named by a string id, not by accountId, and calendarSettings is passed by
    /// reference to the controller.
    /// </summary>
    public async Task SetCalendarSettingsAsync(int itemId, string id, ExchangeMailboxCalendarSettings calendarSettings) =>
        await Task.Run(() => _base.SetCalendarSettings(itemId, id, calendarSettings));

    /// <summary>
    /// hideAddressBook and disabled are adjacent bools, so their order must match the controller's.
    /// </summary>
    public async Task<int> SetMailboxGeneralSettingsAsync(int itemId, int accountId, bool hideAddressBook,
        bool disabled) =>
        await Task.Run(() => _base.SetMailboxGeneralSettings(itemId, accountId, hideAddressBook, disabled));

    /// <summary>
    /// Reads calendar settings by accountName. The setter above takes a string id instead.
    /// </summary>
    public async Task<ExchangeMailboxCalendarSettings> GetExchangeMailboxCalendarSettingsAsync(int itemId, string accountName) =>
        await Task.Run(() => _base.GetExchangeMailboxCalendarSettings(itemId, accountName));
    /// <summary>
    /// Returns the controller's array as is, with no copy.
    /// </summary>
    public async Task<ExchangeEmailAddress[]> GetMailboxEmailAddressesAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetMailboxEmailAddresses(itemId, accountId));

    /// <summary>
    /// Add, set-primary and delete below all take (itemId, accountId) followed by address data, and
    /// each returns the controller's int.
    /// </summary>
    public async Task<int> AddMailboxEmailAddressAsync(int itemId, int accountId, string emailAddress) =>
        await Task.Run(() => _base.AddMailboxEmailAddress(itemId, accountId, emailAddress));

    public async Task<int> SetMailboxPrimaryEmailAddressAsync(int itemId, int accountId, string emailAddress) =>
        await Task.Run(() => _base.SetMailboxPrimaryEmailAddress(itemId, accountId, emailAddress));

    /// <summary>
    /// The emailAddresses array is not copied, so it must not be changed before the task completes.
    /// </summary>
    public async Task<int> DeleteMailboxEmailAddressesAsync(int itemId, int accountId, string[] emailAddresses) =>
        await Task.Run(() => _base.DeleteMailboxEmailAddresses(itemId, accountId, emailAddresses));
    public async Task<ExchangeMailbox> GetMailboxMailFlowSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetMailboxMailFlowSettings(itemId, accountId));

    /// <summary>
    /// After the ids come the forwarding settings, then three string arrays (send-on-behalf,
    /// accept, reject), all forwarded as the same instances, then the sender-authentication flag.
    /// </summary>
    public async Task<int> SetMailboxMailFlowSettingsAsync(int itemId, int accountId,
            bool enableForwarding, string forwardingAccountName, bool forwardToBoth,
            string[] sendOnBehalfAccounts, string[] acceptAccounts, string[] rejectAccounts,
            bool requireSenderAuthentication) =>
        await Task.Run(
            () => _base.SetMailboxMailFlowSettings(
                itemId, accountId, enableForwarding, forwardingAccountName, forwardToBoth,
                sendOnBehalfAccounts, acceptAccounts, rejectAccounts, requireSenderAuthentication));
    /// <summary>
    /// EnableArchiving is the only bool. The two plan ids are adjacent ints, so a swap still
    /// compiles.
    /// </summary>
    public async Task<int> SetExchangeMailboxPlanAsync(int itemId, int accountId, int mailboxPlanId,
        int archivePlanId, bool EnableArchiving) =>
        await Task.Run(
            () => _base.SetExchangeMailboxPlan(itemId, accountId, mailboxPlanId, archivePlanId, EnableArchiving));

    /// <summary>
    /// Four bools sit before the URL. The returned string is the controller's output, unmodified.
    /// </summary>
    public async Task<string> GetMailboxSetupInstructionsAsync(int itemId, int accountId, bool pmm, bool emailMode, bool signup, string passwordResetUrl) =>
        await Task.Run(() => _base.GetMailboxSetupInstructions(itemId, accountId, pmm, emailMode, signup, passwordResetUrl));

    /// <summary>
    /// to and cc are passed as given. No address parsing or splitting is done here.
    /// </summary>
    public async Task<int> SendMailboxSetupInstructionsAsync(int itemId, int accountId, bool signup, string to, string cc) =>
        await Task.Run(() => _base.SendMailboxSetupInstructions(itemId, accountId, signup, to, cc));

    /// <summary>
    /// maction is an enum value forwarded with the pmmAllowed flag.
    /// </summary>
    public async Task<int> SetMailboxManagerSettingsAsync(int itemId, int accountId,
        bool pmmAllowed, MailboxManagerActions maction) =>
        await Task.Run(() => _base.SetMailboxManagerSettings(itemId, accountId, pmmAllowed, maction));
    public async Task<ExchangeMailbox> GetMailboxPermissionsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetMailboxPermissions(itemId, accountId));
    /// <summary>
    /// Three string arrays and two ExchangeAccount arrays are forwarded as the same instances.
    /// Order matters, because the three string arrays share a type.
    /// </summary>
    public async Task<int> SetMailboxPermissionsAsync(int itemId, int accountId,
            string[] sendAsaccounts, string[] fullAccessAcounts, string[] onBehalfOfAccounts, ExchangeAccount[] calendarAccounts,
            ExchangeAccount[] contactAccounts) =>
        await Task.Run(
            () => _base.SetMailboxPermissions(itemId, accountId, sendAsaccounts, fullAccessAcounts, onBehalfOfAccounts, calendarAccounts, contactAccounts));

    /// <summary>
    /// path is forwarded unchanged. The export runs on a pool thread and the caller only sees the
    /// int result.
    /// </summary>
    public async Task<int> ExportMailBoxAsync(int itemId, int accountId, string path) =>
        await Task.Run(() => _base.ExportMailBox(itemId, accountId, path));
    /// <summary>
    /// Marks the mailbox as deleted through the controller. It is a separate call from
    /// DeleteMailboxAsync.
    /// </summary>
    public async Task<int> SetDeletedMailboxAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.SetDeletedMailbox(itemId, accountId));
    public async Task<ExchangeOOO> GetMailboxOutOfOfficeAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetMailboxOutOfOffice(itemId, accountId));

    /// <summary>
    /// The ExchangeOOO object is passed by reference. Changes the caller makes before the pool
    /// thread runs would be visible to the controller.
    /// </summary>
    public async Task<int> SetMailboxOutOfOfficeAsync(int itemId, int accountId, ExchangeOOO outOfOffice) =>
        await Task.Run(() => _base.SetMailboxOutOfOffice(itemId, accountId, outOfOffice));

    /// <summary>
    /// accountTypeId is a plain int here, not the ExchangeAccountType enum used elsewhere.
    /// </summary>
    public async Task<int> SetMailboxTypeAsync(int itemId, int accountId, int accountTypeId) =>
        await Task.Run(() => _base.SetMailboxType(itemId, accountId, accountTypeId));
    /// <summary>
    /// Only a display name is given. Whatever the controller returns, such as an id or a status,
    /// comes back as the int result.
    /// </summary>
    public async Task<int> CreateJournalingContactAsync(int itemId, string displayName) =>
        await Task.Run(() => _base.CreateJournalingContact(itemId, displayName));

    public async Task<int> DeleteJournalingContactAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.DeleteJournalingContact(itemId, accountId));
    /// <summary>
    /// Send connector data is read per account within the organization item.
    /// </summary>
    public async Task<ExchangeSendConnector> GetSendConnectorAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetSendConnector(itemId, accountId));

    /// <summary>
    /// maxMessageSize is a long while the other size arguments in this class are int.
    /// </summary>
    public async Task<int> SetSendConnectorAsync(int itemId, int accountId,
        string[] smartHosts, long maxMessageSize) =>
        await Task.Run(() => _base.SetSendConnector(itemId, accountId, smartHosts, maxMessageSize));
    /// <summary>
    /// scope is an enum forwarded with the new rule id. Compare
    /// GetExchangeAccountJournalingRuleIdAsync below, which returns only the id.
    /// </summary>
    public async Task<int> SetExchangeAccountJournalingRuleIdAsync(int itemId, int accountId, int newExchangeJournalingRuleId, JournalingRuleScope scope) =>
        await Task.Run(() => _base.SetExchangeAccountJournalingRuleId(itemId, accountId, newExchangeJournalingRuleId, scope));

    public async Task<int> GetExchangeAccountJournalingRuleIdAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetExchangeAccountJournalingRuleId(itemId, accountId));
    /// <summary>
    /// Returns the full rule object, unlike the id-only getter above.
    /// </summary>
    public async Task<JournalingEmailRule> GetExchangeAccountJournalingRuleAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetExchangeAccountJournalingRule(itemId, accountId));
    /// <summary>
    /// Argument order here is accountId then itemId, the reverse of most members, and it carries
    /// through to the controller call. Keep the order when calling.
    /// </summary>
    public async Task<EmailSignatureSettings> GetExchangeAccountEmailSignatureSettingsAsync(int accountId, int itemId) =>
        await Task.Run(() => _base.GetExchangeAccountEmailSignatureSettings(accountId, itemId));

    /// <summary>
    /// accountId first, then itemId, as in the other signature members.
    /// </summary>
    public async Task<ExchangeAccountSignatureIds> GetExchangeAccountSignatureIdsAsync(int accountId, int itemId) =>
        await Task.Run(() => _base.GetExchangeAccountSignatureIds(accountId, itemId));

    /// <summary>
    /// Same accountId-first order as the signature getters. emailSignatureId sits between accountId
    /// and itemId.
    /// </summary>
    public async Task SetExchangeAccountEmailSignatureAsync(int accountId, int emailSignatureId, int itemId) =>
        await Task.Run(() => _base.SetExchangeAccountEmailSignature(accountId, emailSignatureId, itemId));

    /// <summary>
    /// Order is accountId, itemId, signatureId, all three ints. Keep it, because a swap compiles.
    /// </summary>
    public async Task<string> GetExchangeAccountEmailSignatureHtmlAsync(int accountId, int itemId, int signatureId) =>
        await Task.Run(() => _base.GetExchangeAccountEmailSignatureHtml(accountId, itemId, signatureId));

    /// <summary>
    /// Same argument order as the HTML getter. The text form is returned unmodified.
    /// </summary>
    public async Task<string> GetExchangeAccountEmailSignatureTextAsync(int accountId, int itemId, int signatureId) =>
        await Task.Run(() => _base.GetExchangeAccountEmailSignatureText(accountId, itemId, signatureId));

    /// <summary>
    /// replySignatureId may be null; it is passed on as it is.
    /// </summary>
    public async Task SetExchangeAccountReplySignatureAsync(int accountId, int? replySignatureId, int itemId) =>
        await Task.Run(() => _base.SetExchangeAccountReplySignature(accountId, replySignatureId, itemId));

    /// <summary>
    /// Awaits the controller's task directly instead of wrapping it in Task.Run, so its work starts
    /// on the calling thread up to its first await, as the other direct calls here do.
    /// </summary>
    public async Task SetExchangeAccountDefaultSignatureAsync(int accountId, int? signatureId, int itemId) =>
        await _base.SetExchangeAccountDefaultSignature(accountId, signatureId, itemId);
    /// <summary>
    /// displayName and email are adjacent strings. The controller's int result is returned.
    /// </summary>
    public async Task<int> CreateContactAsync(int itemId, string displayName,
        string email) =>
        await Task.Run(() => _base.CreateContact(itemId, displayName, email));

    public async Task<int> DeleteContactAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.DeleteContact(itemId, accountId));

    public async Task<ExchangeContact> GetContactGeneralSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetContactGeneralSettings(itemId, accountId));
    /// <summary>
    /// Twenty-four settings follow accountId, almost all strings, so order alone decides which
    /// field each value fills. useMapiRichTextFormat is an int, not a bool.
    /// </summary>
    public async Task<int> SetContactGeneralSettingsAsync(int itemId, int accountId,
        string displayName, string emailAddress, bool hideAddressBook,
        string firstName, string initials, string lastName, string address,
        string city, string state, string zip, string country, string jobTitle, string company,
        string department, string office, string managerAccountName, string businessPhone,
        string fax, string homePhone, string mobilePhone, string pager, string webPage,
        string notes, int useMapiRichTextFormat) =>
        await Task.Run(
            () => _base.SetContactGeneralSettings(
                itemId, accountId, displayName, emailAddress, hideAddressBook,
                firstName, initials, lastName, address, city, state, zip, country,
                jobTitle, company, department, office, managerAccountName, businessPhone,
                fax, homePhone, mobilePhone, pager, webPage, notes, useMapiRichTextFormat));
    public async Task<ExchangeContact> GetContactMailFlowSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetContactMailFlowSettings(itemId, accountId));

    /// <summary>
    /// The accept and reject arrays are passed through as the same instances, with the bool last.
    /// </summary>
    public async Task<int> SetContactMailFlowSettingsAsync(int itemId, int accountId, string[] acceptAccounts,
            string[] rejectAccounts, bool requireSenderAuthentication) =>
        await Task.Run(
            () => _base.SetContactMailFlowSettings(
                itemId, accountId, acceptAccounts, rejectAccounts, requireSenderAuthentication));
    /// <summary>
    /// managerId is an int array here, while SetDistributionListGeneralSettingsAsync takes manager
    /// account names as strings.
    /// </summary>
    public async Task<int> CreateDistributionListAsync(int itemId, string displayName,
        string name, string domain, int[] managerId) =>
        await Task.Run(() => _base.CreateDistributionList(itemId, displayName, name, domain, managerId));

    public async Task<int> DeleteDistributionListAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.DeleteDistributionList(itemId, accountId));

    public async Task<ExchangeDistributionList> GetDistributionListGeneralSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetDistributionListGeneralSettings(itemId, accountId));
    /// <summary>
    /// managerAccount and memberAccounts are adjacent string arrays, so a swap compiles.
    /// organizationLocationId is forwarded unchanged.
    /// </summary>
    public async Task<int> SetDistributionListGeneralSettingsAsync(int itemId, int accountId,
        string displayName, bool hideAddressBook, string[] managerAccount, string[] memberAccounts,
        string notes, int organizationLocationId) =>
        await Task.Run(
            () => _base.SetDistributionListGeneralSettings(
                itemId, accountId, displayName, hideAddressBook,
                managerAccount, memberAccounts, notes, organizationLocationId));
    public async Task<ExchangeDistributionList> GetDistributionListMailFlowSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetDistributionListMailFlowSettings(itemId, accountId));

    /// <summary>
    /// Same shape as the contact and public-folder mail-flow setters.
    /// </summary>
    public async Task<int> SetDistributionListMailFlowSettingsAsync(int itemId, int accountId,
            string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication) =>
        await Task.Run(
            () => _base.SetDistributionListMailFlowSettings(
                itemId, accountId, acceptAccounts, rejectAccounts, requireSenderAuthentication));
    public async Task<ExchangeEmailAddress[]> GetDistributionListEmailAddressesAsync(int itemId,
        int accountId) =>
        await Task.Run(() => _base.GetDistributionListEmailAddresses(itemId, accountId));

    /// <summary>
    /// The address is added to a distribution list through the controller. The int result is not
    /// interpreted here.
    /// </summary>
    public async Task<int> AddDistributionListEmailAddressAsync(int itemId, int accountId,
        string emailAddress) =>
        await Task.Run(() => _base.AddDistributionListEmailAddress(itemId, accountId, emailAddress));

    public async Task<int> SetDistributionListPrimaryEmailAddressAsync(int itemId,
        int accountId, string emailAddress) =>
        await Task.Run(
            () => _base.SetDistributionListPrimaryEmailAddress(itemId, accountId, emailAddress));

    /// <summary>
    /// The emailAddresses array is not copied, so keep it unchanged until the task completes.
    /// </summary>
    public async Task<int> DeleteDistributionListEmailAddressesAsync(int itemId,
        int accountId, string[] emailAddresses) =>
        await Task.Run(() => _base.DeleteDistributionListEmailAddresses(itemId, accountId, emailAddresses));
    /// <summary>
    /// Returns ResultObject where most setters in this class return int. The wrapper does not
    /// inspect it.
    /// </summary>
    public async Task<ResultObject> SetDistributionListPermissionsAsync(int itemId,
        int accountId, string[] sendAsAccounts,
        string[] sendOnBehalfAccounts) =>
        await Task.Run(
            () => _base.SetDistributionListPermissions(itemId, accountId, sendAsAccounts, sendOnBehalfAccounts));

    /// <summary>
    /// Returns ExchangeDistributionListResult, a result wrapper type, not the bare distribution
    /// list.
    /// </summary>
    public async Task<ExchangeDistributionListResult> GetDistributionListPermissionsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetDistributionListPermissions(itemId, accountId));
    /// <summary>
    /// Lists the groups that contain the given account. The result is returned without a ToArray
    /// copy.
    /// </summary>
    public async Task<ExchangeAccount[]> GetDistributionListsByMemberAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetDistributionListsByMember(itemId, accountId));
    /// <summary>
    /// The list is named by string, while the member is an int id. Delete below takes the same
    /// triple.
    /// </summary>
    public async Task<int> AddDistributionListMemberAsync(int itemId,
        string distributionListName, int memberId) =>
        await Task.Run(() => _base.AddDistributionListMember(itemId, distributionListName, memberId));
    public async Task<int> DeleteDistributionListMemberAsync(int itemId,
        string distributionListName, int memberId) =>
        await Task.Run(() => _base.DeleteDistributionListMember(itemId, distributionListName, memberId));
    /// <summary>
    /// The device list is returned as the controller's array, uncopied.
    /// </summary>
    public async Task<ExchangeMobileDevice[]> GetMobileDevicesAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetMobileDevices(itemId, accountId));

    /// <summary>
    /// Devices are addressed by string deviceId within an item, not by account.
    /// </summary>
    public async Task<ExchangeMobileDevice> GetMobileDeviceAsync(int itemId, string deviceId) =>
        await Task.Run(() => _base.GetMobileDevice(itemId, deviceId));

    /// <summary>
    /// Only completion or an exception is reported. Any result of the wipe must be read back, for
    /// example through GetMobileDeviceAsync.
    /// </summary>
    public async Task WipeDataFromDeviceAsync(int itemId, string deviceId) =>
        await Task.Run(() => _base.WipeDataFromDevice(itemId, deviceId));

    /// <summary>
    /// Takes the same (itemId, deviceId) pair as the wipe, so the two can target the same device.
    /// </summary>
    public async Task CancelRemoteWipeRequestAsync(int itemId, string deviceId) =>
        await Task.Run(() => _base.CancelRemoteWipeRequest(itemId, deviceId));

    public async Task RemoveDeviceAsync(int itemId, string deviceId) =>
        await Task.Run(() => _base.RemoveDevice(itemId, deviceId));

    /// <summary>
    /// archiving selects which plans the controller returns. The result is copied to an array.
    /// </summary>
    public async Task<ExchangeMailboxPlan[]> GetExchangeMailboxPlansAsync(int itemId, bool archiving) =>
        (await Task.Run(() => _base.GetExchangeMailboxPlans(itemId, archiving))).ToArray();

    public async Task<ExchangeMailboxPlan> GetExchangeMailboxPlanAsync(int itemId, int mailboxPlanId) =>
        await Task.Run(() => _base.GetExchangeMailboxPlan(itemId, mailboxPlanId));

    /// <summary>
    /// The plan object is passed by reference. The int result is returned unchanged.
    /// </summary>
    public async Task<int> AddExchangeMailboxPlanAsync(int itemId, ExchangeMailboxPlan exchangeMailboxPlan) =>
        await Task.Run(() => _base.AddExchangeMailboxPlan(itemId, exchangeMailboxPlan));

    public async Task<int> UpdateExchangeMailboxPlanAsync(int itemId, ExchangeMailboxPlan exchangeMailboxPlan) =>
        await Task.Run(() => _base.UpdateExchangeMailboxPlan(itemId, exchangeMailboxPlan));

    public async Task<int> DeleteExchangeMailboxPlanAsync(int itemId, int mailboxPlanId) =>
        await Task.Run(() => _base.DeleteExchangeMailboxPlan(itemId, mailboxPlanId));
    /// <summary>
    /// The retention policy methods reuse ExchangeMailboxPlan as their model and mailboxPlanId as
    /// their key.
    /// </summary>
    public async Task<int> AddExchangeRetentionPolicyAsync(int itemId, ExchangeMailboxPlan exchangeMailboxPlan) =>
        await Task.Run(() => _base.AddExchangeRetentionPolicy(itemId, exchangeMailboxPlan));

    public async Task<int> UpdateExchangeRetentionPolicyAsync(int itemId, ExchangeMailboxPlan exchangeMailboxPlan) =>
        await Task.Run(() => _base.UpdateExchangeRetentionPolicy(itemId, exchangeMailboxPlan));

    public async Task<int> DeleteExchangeRetentionPolicyAsync(int itemId, int mailboxPlanId) =>
        await Task.Run(() => _base.DeleteExchangeRetentionPolicy(itemId, mailboxPlanId));
    /// <summary>
    /// Returns no value, so success shows only as a task that completes without an exception.
    /// </summary>
    public async Task SetOrganizationDefaultExchangeMailboxPlanAsync(int itemId, int mailboxPlanId) =>
        await Task.Run(() => _base.SetOrganizationDefaultExchangeMailboxPlan(itemId, mailboxPlanId));

    /// <summary>
    /// Takes two plan ids and no itemId. The source and destination order must be kept.
    /// </summary>
    public async Task RestampMailboxesAsync(int sourceMailboxPlanId, int destinationMailboxPlanId) =>
        await Task.Run(() => _base.RestampMailboxes(sourceMailboxPlanId, destinationMailboxPlanId));
    /// <summary>
    /// itemId is nullable here and in the other rule members that accept it; null is passed
    /// through.
    /// </summary>
    public async Task<ExchangeMailboxRule[]> GetExchangeMailboxRulesAsync(int? itemId) =>
        (await Task.Run(() => _base.GetExchangeMailboxRules(itemId))).ToArray();

    /// <summary>
    /// Takes no arguments. The count is whatever the controller reports.
    /// </summary>
    public async Task<int> GetExchangeMailboxGlobalRulesCountAsync() =>
        await Task.Run(() => _base.GetExchangeMailboxGlobalRulesCount());
    /// <summary>
    /// itemId may be null, as for the other rule members.
    /// </summary>
    public async Task<int> GetExchangeMailboxOrgRulesCountAsync(int? itemId) =>
        await Task.Run(() => _base.GetExchangeMailboxOrgRulesCount(itemId));

    /// <summary>
    /// Keyed by accountId alone. Instances are copied to an array after the await.
    /// </summary>
    public async Task<ExchangeMailboxRuleInstance[]> GetExchangeMailboxAssociatedRulesAsync(int accountId) =>
        (await Task.Run(() => _base.GetExchangeMailboxAssociatedRules(accountId))).ToArray();
    /// <summary>
    /// The ruleIds array is passed as the same instance, without being copied.
    /// </summary>
    public async Task<int> AssociateExchangeMailboxRulesAsync(int accountId, int[] ruleIds) =>
        await Task.Run(() => _base.AssociateExchangeMailboxRules(accountId, ruleIds));

    /// <summary>
    /// Rules are associated by numeric ids but dissociated by identity strings.
    /// </summary>
    public async Task<int> DissociateExchangeMailboxRulesAsync(int accountId, string[] ruleIdenities) =>
        await Task.Run(() => _base.DissociateExchangeMailboxRules(accountId, ruleIdenities));
    /// <summary>
    /// A nullable itemId is paired with a non-null rule id.
    /// </summary>
    public async Task<ExchangeMailboxRule> GetExchangeMailboxRuleAsync(int? itemId, int mailboxRuleId) =>
        await Task.Run(() => _base.GetExchangeMailboxRule(itemId, mailboxRuleId));

    /// <summary>
    /// Instances are found by the string identity on an account, not by numeric rule id.
    /// </summary>
    public async Task<ExchangeMailboxRule> GetExchangeMailboxRuleInstanceAsync(int accountId, string identity) =>
        await Task.Run(() => _base.GetExchangeMailboxRuleInstance(accountId, identity));

    /// <summary>
    /// The rule object comes first and accountId second, the reverse of most members.
    /// </summary>
    public async Task<int> CreateExchangeMailboxRuleInstanceAsync(ExchangeMailboxRule mailboxRule, int accountId) =>
        await Task.Run(() => _base.CreateExchangeMailboxRuleInstance(mailboxRule, accountId));

    public async Task<int> UpdateExchangeMailboxRuleInstanceAsync(ExchangeMailboxRule mailboxRule, int accountId, string identity) =>
        await Task.Run(() => _base.UpdateExchangeMailboxRuleInstance(mailboxRule, accountId, identity));

    /// <summary>
    /// Add, update and delete below take no itemId. The rule model or id alone identifies the
    /// target.
    /// </summary>
    public async Task<int> AddExchangeMailboxRuleAsync(ExchangeMailboxRule mailboxRule) =>
        await Task.Run(() => _base.AddExchangeMailboxRule(mailboxRule));

    public async Task<int> UpdateExchangeMailboxRuleAsync(ExchangeMailboxRule mailboxRule) =>
        await Task.Run(() => _base.UpdateExchangeMailboxRule(mailboxRule));

    public async Task<int> DeleteExchangeMailboxRuleAsync(int mailboxRuleId) =>
        await Task.Run(() => _base.DeleteExchangeMailboxRule(mailboxRuleId));
    /// <summary>
    /// moveUp is true to move up. MoveTransportRuleAsync uses moveDown, with the opposite meaning.
    /// </summary>
    public async Task<int> MoveExchangeMailboxRuleAsync(int accountId, string identity, bool moveUp) =>
        await Task.Run(() => _base.MoveExchangeMailboxRule(accountId, identity, moveUp));
    /// <summary>
    /// The element type name MailboxrRuleMessageClassification is used as declared.
    /// </summary>
    public async Task<MailboxrRuleMessageClassification[]> GetMessageClassificationAsync(int itemId) =>
        await Task.Run(() => _base.GetMessageClassification(itemId));
    /// <summary>
    /// value is forwarded as the automatic flag.
    /// </summary>
    public async Task SetIsMailboxRuleAutomaticAsync(int itemId, int mailboxRuleId, bool value) =>
        await Task.Run(() => _base.SetIsMailboxRuleAutomatic(itemId, mailboxRuleId, value));

    /// <summary>
    /// ruleId comes before the nullable itemId, the reverse of GetExchangeMailboxRuleAsync.
    /// </summary>
    public async Task MailboxRuleApplyToAllAsync(int ruleId, int? itemId) =>
        await Task.Run(() => _base.MailboxRuleApplyToAll(ruleId, itemId));

    public async Task MailboxRuleRemoveFromAllAsync(int ruleId, int? itemId) =>
        await Task.Run(() => _base.MailboxRuleRemoveFromAll(ruleId, itemId));

    /// <summary>
    /// Returns the controller's bool. Enable and disable take the same (accountId, identity) pair.
    /// </summary>
    public async Task<bool> EnableMailboxRuleAsync(int accountId, string identity) =>
        await Task.Run(() => _base.EnableMailboxRule(accountId, identity));

    public async Task<bool> DisableMailboxRuleAsync(int accountId, string identity) =>
        await Task.Run(() => _base.DisableMailboxRule(accountId, identity));
    /// <summary>
    /// Tags are copied to an array after the background call.
    /// </summary>
    public async Task<ExchangeRetentionPolicyTag[]> GetExchangeRetentionPolicyTagsAsync(int itemId) =>
        (await Task.Run(() => _base.GetExchangeRetentionPolicyTags(itemId))).ToArray();

    public async Task<ExchangeRetentionPolicyTag> GetExchangeRetentionPolicyTagAsync(int itemId, int tagId) =>
        await Task.Run(() => _base.GetExchangeRetentionPolicyTag(itemId, tagId));

    /// <summary>
    /// Returns IntResult, while update and delete return ResultObject.
    /// </summary>
    public async Task<IntResult> AddExchangeRetentionPolicyTagAsync(int itemId, ExchangeRetentionPolicyTag tag) =>
        await Task.Run(() => _base.AddExchangeRetentionPolicyTag(itemId, tag));

    public async Task<ResultObject> UpdateExchangeRetentionPolicyTagAsync(int itemId, ExchangeRetentionPolicyTag tag) =>
        await Task.Run(() => _base.UpdateExchangeRetentionPolicyTag(itemId, tag));

    public async Task<ResultObject> DeleteExchangeRetentionPolicyTagAsync(int itemId, int tagId) =>
        await Task.Run(() => _base.DeleteExchangeRetentionPolicyTag(itemId, tagId));
    /// <summary>
    /// policyId narrows the tags to one plan policy, and the result is copied to an array.
    /// </summary>
    public async Task<ExchangeMailboxPlanRetentionPolicyTag[]> GetExchangeMailboxPlanRetentionPolicyTagsAsync(int itemId, int policyId) =>
        (await Task.Run(() => _base.GetExchangeMailboxPlanRetentionPolicyTags(itemId, policyId))).ToArray();

    public async Task<IntResult> AddExchangeMailboxPlanRetentionPolicyTagAsync(int itemId, ExchangeMailboxPlanRetentionPolicyTag planTag) =>
        await Task.Run(() => _base.AddExchangeMailboxPlanRetentionPolicyTag(itemId, planTag));

    /// <summary>
    /// itemID is passed through the same as itemId elsewhere.
    /// </summary>
    public async Task<ResultObject> DeleteExchangeMailboxPlanRetentionPolicyTagAsync(int itemID, int policyId, int planTagId) =>
        await Task.Run(() => _base.DeleteExchangeMailboxPlanRetentionPolicyTag(itemID, policyId, planTagId));
    /// <summary>
    /// Takes six values. The three adjacent strings after the mailEnabled flag are accountName and
    /// domain, and parentFolder and folderName come before it.
    /// </summary>
    public async Task<int> CreatePublicFolderAsync(int itemId, string parentFolder,
        string folderName, bool mailEnabled, string accountName, string domain) =>
        await Task.Run(() => _base.CreatePublicFolder(itemId, parentFolder, folderName, mailEnabled, accountName, domain));

    /// <summary>
    /// The accountIds array is forwarded as is. DeletePublicFolderAsync below handles a single id.
    /// </summary>
    public async Task<int> DeletePublicFoldersAsync(int itemId, int[] accountIds) =>
        await Task.Run(() => _base.DeletePublicFolders(itemId, accountIds));

    public async Task<int> DeletePublicFolderAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.DeletePublicFolder(itemId, accountId));

    /// <summary>
    /// name and domain are adjacent strings, forwarded in declared order.
    /// </summary>
    public async Task<int> EnableMailPublicFolderAsync(int itemId,
        int accountId, string name, string domain) =>
        await Task.Run(() => _base.EnableMailPublicFolder(itemId, accountId, name, domain));

    public async Task<int> DisableMailPublicFolderAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.DisableMailPublicFolder(itemId, accountId));

    public async Task<ExchangePublicFolder> GetPublicFolderGeneralSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetPublicFolderGeneralSettings(itemId, accountId));

    /// <summary>
    /// The accounts array is passed by reference along with the new name and the hide flag.
    /// </summary>
    public async Task<int> SetPublicFolderGeneralSettingsAsync(int itemId, int accountId,
        string newName, bool hideAddressBook, ExchangeAccount[] accounts) =>
        await Task.Run(
            () => _base.SetPublicFolderGeneralSettings(itemId, accountId, newName, hideAddressBook, accounts));
    public async Task<ExchangePublicFolder> GetPublicFolderMailFlowSettingsAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetPublicFolderMailFlowSettings(itemId, accountId));

    /// <summary>
    /// Same accept, reject and authentication shape as the other mail-flow setters.
    /// </summary>
    public async Task<int> SetPublicFolderMailFlowSettingsAsync(int itemId, int accountId,
            string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication) =>
        await Task.Run(
            () => _base.SetPublicFolderMailFlowSettings(
                itemId, accountId, acceptAccounts, rejectAccounts, requireSenderAuthentication));
    public async Task<ExchangeEmailAddress[]> GetPublicFolderEmailAddressesAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetPublicFolderEmailAddresses(itemId, accountId));

    public async Task<int> AddPublicFolderEmailAddressAsync(int itemId, int accountId, string emailAddress) =>
        await Task.Run(() => _base.AddPublicFolderEmailAddress(itemId, accountId, emailAddress));

    public async Task<int> SetPublicFolderPrimaryEmailAddressAsync(int itemId, int accountId, string emailAddress) =>
        await Task.Run(() => _base.SetPublicFolderPrimaryEmailAddress(itemId, accountId, emailAddress));

    /// <summary>
    /// The array instance is shared with the controller until the task finishes.
    /// </summary>
    public async Task<int> DeletePublicFolderEmailAddressesAsync(int itemId,
        int accountId, string[] emailAddresses) =>
        await Task.Run(() => _base.DeletePublicFolderEmailAddresses(itemId, accountId, emailAddresses));
    /// <summary>
    /// Takes only itemId and returns the controller's string unchanged.
    /// </summary>
    public async Task<string> SetDefaultPublicFolderMailboxAsync(int itemId) =>
        await Task.Run(() => _base.SetDefaultPublicFolderMailbox(itemId));
    /// <summary>
    /// Adds a disclaimer through Task.Run, while the server-level disclaimer methods below await
    /// the controller's task directly.
    /// </summary>
    public async Task<int> AddExchangeDisclaimerAsync(int itemId, ExchangeDisclaimer disclaimer) =>
        await Task.Run(() => _base.AddExchangeDisclaimer(itemId, disclaimer));

    /// <summary>
    /// Organization-level update, run on a pool thread.
    /// </summary>
    public async Task UpdateExchangeDisclaimerAsync(int itemId, ExchangeDisclaimer disclaimer) =>
        await Task.Run(() => _base.UpdateExchangeDisclaimer(itemId, disclaimer));

    /// <summary>
    /// Awaited directly like SetExchangeAccountDefaultSignatureAsync; the caller's thread runs the
    /// start of the controller method instead of a thread-pool thread.
    /// </summary>
    public async Task UpdateExchangeServerDisclaimerAsync(int orgItemId, ExchangeDisclaimer disclaimer) =>
        await _base.UpdateExchangeServerDisclaimer(orgItemId, disclaimer);

    /// <summary>
    /// Awaited directly; exceptions thrown before the controller's first await still reach the
    /// caller through the returned task, because this method is async.
    /// </summary>
    public async Task AddExchangeServerDisclaimerAsync(int orgItemId, ExchangeDisclaimer disclaimer) =>
        await _base.AddExchangeServerDisclaimer(orgItemId, disclaimer);

    /// <summary>
    /// Runs on the pool like the other item-level disclaimer calls. Only completion is reported.
    /// </summary>
    public async Task DeleteExchangeDisclaimerAsync(int itemId, int exchangeDisclaimerId) =>
        await Task.Run(() => _base.DeleteExchangeDisclaimer(itemId, exchangeDisclaimerId));

    public async Task<ExchangeDisclaimer> GetExchangeDisclaimerAsync(int itemId, int exchangeDisclaimerId) =>
        await Task.Run(() => _base.GetExchangeDisclaimer(itemId, exchangeDisclaimerId));

    /// <summary>
    /// The disclaimer list is copied with ToArray.
    /// </summary>
    public async Task<ExchangeDisclaimer[]> GetExchangeDisclaimersAsync(int itemId) =>
        (await Task.Run(() => _base.GetExchangeDisclaimers(itemId))).ToArray();

    /// <summary>
    /// The parameter names AccountID and ExchangeDisclaimerId differ in case from the rest of the
    /// class. They are forwarded positionally.
    /// </summary>
    public async Task<int> SetExchangeAccountDisclaimerIdAsync(int itemId, int AccountID, int ExchangeDisclaimerId) =>
        await Task.Run(() => _base.SetExchangeAccountDisclaimerId(itemId, AccountID, ExchangeDisclaimerId));

    public async Task<int> GetExchangeAccountDisclaimerIdAsync(int itemId, int AccountID) =>
        await Task.Run(() => _base.GetExchangeAccountDisclaimerId(itemId, AccountID));
    /// <summary>
    /// The picture bytes are not copied. The controller receives the caller's array, so it must not
    /// be reused until the task completes.
    /// </summary>
    public async Task<ResultObject> SetPictureAsync(int itemId, int accountId, byte[] picture) =>
        await Task.Run(() => _base.SetPicture(itemId, accountId, picture));

    public async Task<BytesResult> GetPictureAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetPicture(itemId, accountId));
    /// <summary>
    /// Keyed by domainId only. The route object is returned as is.
    /// </summary>
    public async Task<SenderBasedRoute> GetRouteForDomainAsync(int domainId) =>
        await Task.Run(() => _base.GetRouteForDomain(domainId));

    public async Task<int> SetRouteForDomainAsync(int domainId, int routeId) =>
        await Task.Run(() => _base.SetRouteForDomain(domainId, routeId));

    /// <summary>
    /// Needs itemId as well as domainId, unlike the other two route calls.
    /// </summary>
    public async Task DeleteRouteFromDomainAsync(int itemId, int domainId) =>
        await Task.Run(() => _base.DeleteRouteFromDomain(itemId, domainId));

    /// <summary>
    /// Addressed by exchangeServiceId rather than an organization item.
    /// </summary>
    public async Task<bool> IsSbrInstalledAsync(int exchangeServiceId) =>
        await Task.Run(() => _base.IsSbrInstalled(exchangeServiceId));

    /// <summary>
    /// The URL and key strings, the log level and the refresh interval are forwarded unchanged,
    /// with no range checks here.
    /// </summary>
    public async Task InstallSbrDllAsync(int exchangeServiceId,
        string esUrl, string apiKey, int logLevel, int refreshInterval) =>
        await Task.Run(() => _base.InstallSbrDll(exchangeServiceId, esUrl, apiKey, logLevel, refreshInterval));

    public async Task UninstallSbrDllAsync(int exchangeServiceId) =>
        await Task.Run(() => _base.UninstallSbrDll(exchangeServiceId));

    /// <summary>
    /// Takes packageId and routeId. No organization item is involved.
    /// </summary>
    public async Task UpdateSbrsOfEmailRouteAsync(int packageId, int routeId) =>
        await Task.Run(() => _base.UpdateSbrsOfEmailRoute(packageId, routeId));
    /// <summary>
    /// The login type enum comes first, then the account id.
    /// </summary>
    public async Task<string> GetExternalLoginIdentityAsync(ExternalLoginType type, int accountId) =>
        await Task.Run(() => _base.GetExternalLoginIdentity(type, accountId));

    /// <summary>
    /// Associates the identity string for one login type. DissociateExternalLoginAsync takes the
    /// same type and account.
    /// </summary>
    public async Task AssociateExternalLoginAsync(ExternalLoginType type, int accountId, string identity) =>
        await Task.Run(() => _base.AssociateExternalLogin(type, accountId, identity));

    public async Task DissociateExternalLoginAsync(ExternalLoginType type, int accountId) =>
        await Task.Run(() => _base.DissociateExternalLogin(type, accountId));
    /// <summary>
    /// Looks up in the reverse direction, from the type and identity string to the account.
    /// </summary>
    public async Task<FullExchangeAccount> GetExchangeAccountByExternalIdentityAsync(ExternalLoginType type, string identity) =>
        await Task.Run(() => _base.GetExchangeAccountByExternalIdentity(type, identity));
    /// <summary>
    /// Returns the controller's bool for the identity within the item.
    /// </summary>
    public async Task<bool> CheckRecipientExistAsync(int itemId, string identity) =>
        await Task.Run(() => _base.CheckRecipientExist(itemId, identity));
    /// <summary>
    /// Groups are copied to an array after the await.
    /// </summary>
    public async Task<ExchangeDynamicDistributionGroup[]> GetDynamicDistributionGroupsAsync(int itemId) =>
        (await Task.Run(() => _base.GetDynamicDistributionGroups(itemId))).ToArray();

    /// <summary>
    /// Create returns a string, while update and remove return bool.
    /// </summary>
    public async Task<string> CreateDynamicDistributionGroupAsync(int itemId, ExchangeDynamicDistributionGroup group) =>
        await Task.Run(() => _base.CreateDynamicDistributionGroup(itemId, group));
    public async Task<bool> UpdateDynamicDistributionGroupAsync(int itemId, ExchangeDynamicDistributionGroup group) =>
        await Task.Run(() => _base.UpdateDynamicDistributionGroup(itemId, group));

    public async Task<ExchangeDynamicDistributionGroup> GetDynamicDistributionGroupAsync(int itemId, string identity) =>
        await Task.Run(() => _base.GetDynamicDistributionGroup(itemId, identity));
    public async Task<bool> RemoveDynamicDistributionGroupAsync(int itemId, string identity) =>
        await Task.Run(() => _base.RemoveDynamicDistributionGroup(itemId, identity));
    /// <summary>
    /// Each group aspect below, such as mail tip, delivery management, delegation, message approval
    /// and email options, has a getter by identity and an updater that takes the model.
    /// </summary>
    public async Task<ExchangeDynamicDistributionGroupMailTip> GetDynamicDistributionGroupMailTipAsync(int itemId, string identity) =>
        await Task.Run(() => _base.GetDynamicDistributionGroupMailTip(itemId, identity));
    public async Task<bool> UpdateDynamicDistributionGroupMailTipAsync(int itemId, ExchangeDynamicDistributionGroupMailTip group) =>
        await Task.Run(() => _base.UpdateDynamicDistributionGroupMailTip(itemId, group));

    public async Task<ExchangeDynamicDistributionGroupDeliveryManagement> GetDynamicDistributionGroupDeliveryManagementAsync(int itemId, string identity) =>
        await Task.Run(() => _base.GetDynamicDistributionGroupDeliveryManagement(itemId, identity));
    public async Task<bool> UpdateDynamicDistributionGroupDeliveryManagementAsync(int itemId, ExchangeDynamicDistributionGroupDeliveryManagement group) =>
        await Task.Run(() => _base.UpdateDynamicDistributionGroupDeliveryManagement(itemId, group));

    public async Task<ExchangeDynamicDistributionGroupDelegation> GetDynamicDistributionGroupDelegationAsync(int itemId, string identity) =>
        await Task.Run(() => _base.GetDynamicDistributionGroupDelegation(itemId, identity));
    public async Task<bool> UpdateDynamicDistributionGroupDelegationAsync(int itemId, ExchangeDynamicDistributionGroupDelegation group) =>
        await Task.Run(() => _base.UpdateDynamicDistributionGroupDelegation(itemId, group));

    public async Task<ExchangeDynamicDistributionGroupMessageApproval> GetDynamicDistributionGroupMessageApprovalAsync(int itemId, string identity) =>
        await Task.Run(() => _base.GetDynamicDistributionGroupMessageApproval(itemId, identity));
    public async Task<bool> UpdateDynamicDistributionGroupMessageApprovalAsync(int itemId, ExchangeDynamicDistributionGroupMessageApproval group) =>
        await Task.Run(() => _base.UpdateDynamicDistributionGroupMessageApproval(itemId, group));

    public async Task<ExchangeDynamicDistributionGroupEmailOptions> GetDynamicDistributionGroupEmailOptionsAsync(int itemId, string identity) =>
        await Task.Run(() => _base.GetDynamicDistributionGroupEmailOptions(itemId, identity));
    public async Task<bool> UpdateDynamicDistributionGroupEmailOptionsAsync(int itemId, ExchangeDynamicDistributionGroupEmailOptions group) =>
        await Task.Run(() => _base.UpdateDynamicDistributionGroupEmailOptions(itemId, group));
    /// <summary>
    /// isO365 is forwarded to the controller. The returned model is not inspected.
    /// </summary>
    public async Task<ExchangeTransportRuleMinMaxPriorityModel> GetTransportRulesMinMaxPriorityAsync(int itemId, bool isO365) =>
        await Task.Run(() => _base.GetTransportRulesMinMaxPriority(itemId, isO365));

    /// <summary>
    /// getOnlyBasicInfo defaults to true for the list and to false for the single-rule fetch below.
    /// </summary>
    public async Task<ExchangeTransportRule[]> GetTransportRulesAsync(int itemId, bool getOnlyBasicInfo = true) =>
        (await Task.Run(() => _base.GetTransportRules(itemId, getOnlyBasicInfo))).ToArray();

    /// <summary>
    /// Fetches one rule by identity. Unlike the list call, full information is the default.
    /// </summary>
    public async Task<ExchangeTransportRule> GetTransportRuleAsync(int itemId, string identity, bool getOnlyBasicInfo = false) =>
        await Task.Run(() => _base.GetTransportRule(itemId, identity, getOnlyBasicInfo));

    /// <summary>
    /// Returns the controller's string. The other transport rule calls return bool.
    /// </summary>
    public async Task<string> CreateTransportRuleAsync(int itemId, ExchangeTransportRule rule) =>
        await Task.Run(() => _base.CreateTransportRule(itemId, rule));

    public async Task<bool> UpdateTransportRuleAsync(int itemId, ExchangeTransportRule rule) =>
        await Task.Run(() => _base.UpdateTransportRule(itemId, rule));

    /// <summary>
    /// Removal is by identity. The bool comes from the controller.
    /// </summary>
    public async Task<bool> RemoveTransportRuleAsync(int itemId, string identity) =>
        await Task.Run(() => _base.RemoveTransportRule(itemId, identity));

    /// <summary>
    /// Enable and disable take the same (itemId, identity) pair.
    /// </summary>
    public async Task<bool> EnableTransportRuleAsync(int itemId, string identity) =>
        await Task.Run(() => _base.EnableTransportRule(itemId, identity));

    public async Task<bool> DisableTransportRuleAsync(int itemId, string identity) =>
        await Task.Run(() => _base.DisableTransportRule(itemId, identity));

    /// <summary>
    /// moveDown is true to move down, the opposite sense of MoveExchangeMailboxRuleAsync.
    /// </summary>
    public async Task<bool> MoveTransportRuleAsync(int itemId, string identity, bool moveDown) =>
        await Task.Run(() => _base.MoveTransportRule(itemId, identity, moveDown));
    /// <summary>
    /// accountIds is copied to a list inside the lambda, so a null array faults the returned task
    /// with ArgumentNullException. An empty array gives an empty list and is passed on unchanged.
    /// </summary>
    public async Task SetEmailSecurityForMultipleUsersAsync(int itemId, int[] accountIds, bool security, bool restoreDailyJournalEmailState) =>
        await Task.Run(() => _base.SetEmailSecurityForMultipleUsers(itemId, accountIds.ToList(), security, restoreDailyJournalEmailState));
    /// <summary>
    /// restoreDailyJournalEmailState defaults to false.
    /// </summary>
    public async Task<int> SetEmailSecurityAsync(int itemId, int accountId, bool security, bool restoreDailyJournalEmailState = false) =>
        await Task.Run(() => _base.SetEmailSecurity(itemId, accountId, security, restoreDailyJournalEmailState));

    /// <summary>
    /// The bool result is returned unchanged.
    /// </summary>
    public async Task<bool> IsEmailSecurityEnabledAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.IsEmailSecurityEnabled(itemId, accountId));
    /// <summary>
    /// Same conversion as SetEmailSecurityForMultipleUsersAsync: null faults the task, an empty
    /// array passes an empty list.
    /// </summary>
    public async Task SetDailyJournalEmailForMultipleUsersAsync(int itemId, int[] accountIds, bool enabled, Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum frequency) =>
        await Task.Run(() => _base.SetDailyJournalEmailForMultipleUsers(itemId, accountIds.ToList(), enabled, frequency));

    /// <summary>
    /// frequency is an enum taken from the email-security namespace and forwarded with the account.
    /// </summary>
    public async Task<int> EnableDailyJournalEmailAsync(int itemId, int accountId, Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum frequency) =>
        await Task.Run(() => _base.EnableDailyJournalEmail(itemId, accountId, frequency));

    /// <summary>
    /// Takes no frequency, unlike enable.
    /// </summary>
    public async Task<int> DisableDailyJournalEmailAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.DisableDailyJournalEmail(itemId, accountId));

    /// <summary>
    /// dbCheckOnly defaults to false; it is passed to the controller untouched.
    /// </summary>
    public async Task<bool> IsDailyJournalEmailEnabledAsync(int itemId, int accountId, bool dbCheckOnly = false) =>
        await Task.Run(() => _base.IsDailyJournalEmailEnabled(itemId, accountId, dbCheckOnly));
    /// <summary>
    /// Returns the report model from the controller, uncopied.
    /// </summary>
    public async Task<Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReport> GetRecipientProtectionReportAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetRecipientProtectionReport(itemId, accountId));
    /// <summary>
    /// Returns usage and limit only, in a type distinct from ExchangeMailboxStatistics.
    /// </summary>
    public async Task<ExchangeMailboxUsageLimitOnly> GetExchangeMailboxUsageAndLimitOnlyAsync(int itemId, int accountId) =>
        await Task.Run(() => _base.GetExchangeMailboxUsageAndLimitOnly(itemId, accountId));
    /// <summary>
    /// blockLocal is forwarded. Only completion is reported.
    /// </summary>
    public async Task SetSignatureBlockLocalAsync(int itemId, int accountId, bool blockLocal) =>
        await Task.Run(() => _base.SetSignatureBlockLocal(itemId, accountId, blockLocal));

    /// <summary>
    /// Awaited directly rather than through Task.Run. Replacing this with Task.Run would be
    /// harmless, but a Task.Run around a call that returns a task must still await the inner task
    /// or the work is lost.
    /// </summary>
    public async Task UpdateOrganizationEmailDisclaimerSettingsAsync(int itemId, ExchangeDisclaimerSettings settings, bool updateAccountsWithoutDisclaimer) =>
        await _base.UpdateOrganizationEmailDisclaimerSettings(itemId, settings, updateAccountsWithoutDisclaimer);

    /// <summary>
    /// Awaited directly, the same as the other disclaimer member call below.
    /// </summary>
    public async Task AddDisclaimerMemberAsync(int orgItemId, int accountId, int disclaimerId) =>
        await _base.AddDisclaimerMember(orgItemId, accountId, disclaimerId);

    /// <summary>
    /// The controller's task is awaited directly, so any part of the controller method before its
    /// first await runs on the caller's thread.
    /// </summary>
    public async Task RemoveDisclaimerMemberAsync(int orgItemId, int accountId, int disclaimerId) =>
        await _base.RemoveDisclaimerMember(orgItemId, accountId, disclaimerId);
    /// <summary>
    /// The account is looked up by login string. Whatever the controller returns, null included, is
    /// passed back.
    /// </summary>
    public async Task<SimpleExchangeAccount> GetNotDeletedSimpleExchangeAccountAsync(string login) =>
        await Task.Run(() => _base.GetNotDeletedSimpleExchangeAccount(login));
    /// <summary>
    /// Same login lookup as above, returning the Lite type.
    /// </summary>
    public async Task<SimpleExchangeAccountLite> GetNotDeletedSimpleExchangeAccountLiteAsync(string login) =>
        await Task.Run(() => _base.GetNotDeletedSimpleExchangeAccountLite(login));

    /// <summary>
    /// Keyed by accountId only, with no itemId, unlike
    /// GetExchangeAccountEmailSignatureSettingsAsync.
    /// </summary>
    public async Task<EmailSignatureSettings> GetEmailSignatureSettingsAsync(int accountId) =>
        await Task.Run(() => _base.GetEmailSignatureSettings(accountId));

    /// <summary>
    /// The Lite lookup by user principal name is forwarded unchanged.
    /// </summary>
    public async Task<SimpleExchangeAccountLite> GetSimpleExchangeAccountLiteAsync(string userPrincipalName) =>
        await Task.Run(() => _base.GetSimpleExchangeAccountLite(userPrincipalName));
}
