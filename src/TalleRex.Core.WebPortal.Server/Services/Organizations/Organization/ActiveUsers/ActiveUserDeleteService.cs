/*
 * Gathers what a screen for deleting an organization user needs, and submits the deletion itself
 * through the proxy provider's organization service. GetOptions builds one OrgUserDeletionOptions
 * by running the Set* helpers in a fixed order, where later helpers overwrite flags that earlier
 * ones set. The other public Get* methods are lookups that map proxy results to UI rows and turn a
 * null answer into an empty array. The _stopwatch field is shared state: GetOptions starts it, and
 * it and its helpers restart it after each step, appending the timing to options.TimeTraceString.
 * Some lookup failures are written to the audit log and swallowed, while others become an
 * ApiException with a localized message.
 */
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using System.Diagnostics;
using TalleRex.Providers.Base.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;
using ExchangeOnlineRecipientTypeDetails = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineRecipientTypeDetails;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;

public class ActiveUserDeleteService : IScopedService
{
    /// <summary>
    /// Upper bound, exclusive, for the figure that SetEnableForceArchiveOptions gets by dividing
    /// the mailbox statistics TotalSize by 1024 twice. At or above it, the force-archive checkbox
    /// is disabled.
    /// </summary>
    private const int MAX_MAILBOX_SIZE_FOR_ARCHIVING = 51200;
    private readonly IProxyProvider _proxyProvider;
    private readonly PackageContextService _packageContextService;
    private readonly AuthorizedUserProvider _authorizedUserProvider;
    /// <summary>
    /// Set only by GetOptions through Stopwatch.StartNew, then restarted by SetMailboxArchiving and
    /// DisableMailboxArchivingWithoutPermissions. Those helpers therefore need GetOptions to have
    /// created it before they run.
    /// </summary>
    private Stopwatch _stopwatch;
    private static readonly ExchangeAccountType[] OnlineMailboxAccountTypes;

    public ActiveUserDeleteService(
        IProxyProvider proxyProvider,
        PackageContextService packageContextService,
        AuthorizedUserProvider authorizedUserProvider)
    {
        _proxyProvider = proxyProvider;
        _packageContextService = packageContextService;
        _authorizedUserProvider = authorizedUserProvider;
    }

    /// <summary>
    /// Maps the UI deletion model to the task data model and hands it to SetDeletedUserAsync. An
    /// error result is turned into an ApiException.
    /// </summary>
    public async Task DeleteUser(OrgUserDeletionModel userDeletionModel)
    {
        try
        {
            var deleteUserTaskExecuteDataModel = WebMapper.ToDeleteUserTaskExecuteDataModel(userDeletionModel);

            var setDeletedUser = await _proxyProvider.Organizations.SetDeletedUserAsync(deleteUserTaskExecuteDataModel);
            if (ApiExceptionHelper.IsError(setDeletedUser))
                throw ApiExceptionHelper.CreateApiException(setDeletedUser);
        }
        catch (ApiException)
        {
            // An ApiException, including the one built from an error result just above, is
            // rethrown unchanged so that its message is kept. Any other exception is wrapped with
            // the generic localized delete-users message.
            throw;
        }
        catch (Exception ex)
        {
            throw new ApiException(LocalizationHelper.Localize(this, "Error_ORGANIZATIONS_DELETE_USERS"), ex);
        }
    }

    /// <summary>
    /// Returns the UPNs of organization users holding a OneDrive license, leaving out the account
    /// being deleted, so they can be offered as targets.
    /// </summary>
    public async Task<string[]> GetOneDriveUserNames(int orgItemId, int excludedAccountId)
    {
        try
        {
            var usersWithOneDriveLicenses = await _proxyProvider.MicrosoftOnline.GetO365UserPrincipalNamesWithOneDriveLicensesAsync(orgItemId);
            var userPrincipalNames = usersWithOneDriveLicenses
                .Where(u => u.AccountId != excludedAccountId)
                .Select(u => u.UserPrincipalName)
                .ToArray();

            return userPrincipalNames;
        }
        catch (Exception ex)
        {
            // Any failure is logged and yields an empty array, so callers can't tell a failed
            // lookup from an organization with no other OneDrive users.
            await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.Controller, nameof(GetOneDriveUserNames), null, ex.Message);
            return [];
        }
    }

    /// <summary>
    /// Reads the current account and, only for an O365 account, the OneDrive whose Owner equals
    /// that account's UPN. Otherwise the quota and usage come from a freshly constructed
    /// O365OneDriveInfo.
    /// </summary>
    public async Task<O365OneDriveInfoUi> GetOneDriveInfo(int orgItemId, int accountId)
    {
        var result = new O365OneDriveInfoUi();

        var currentAccount = await GetCurrentAccount(orgItemId, accountId);
        var accountInfo = new O365OneDriveInfo();
        if (currentAccount.IsO365Account)
        {
            var usersStorage = await _proxyProvider.MicrosoftOnline.GetO365OneDrivesInfoAsync(orgItemId, [currentAccount.UserPrincipalName]);
            // The lookup is filtered by Owner, so a response that holds no matching drive also
            // falls back to an empty info object rather than failing.
            accountInfo = usersStorage.FirstOrDefault(d => d.Owner == currentAccount.UserPrincipalName) ?? new O365OneDriveInfo();
        }

        result.OneDriveStorageQuota = accountInfo.StorageQuotaMB;
        result.OneDriveStorageUsage = accountInfo.StorageUsageCurrentMB;

        try
        {
            // Retention days are fetched only when a positive quota was found. A retention lookup
            // failure is logged and the quota and usage are still returned, but failures in the
            // account or drive lookups above propagate to the caller.
            if (result.OneDriveStorageQuota > 0)
                result.OneDriveRetentionDays = await _proxyProvider.SharePointOnline.GetSharePointOneDriveRetentionDaysAsync(orgItemId);
        }
        catch (Exception ex)
        {
            await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.Controller, nameof(GetOneDriveInfo), null, ex.Message);
        }

        return result;
    }

    public async Task<EODistributionGroupRow[]> GetExchangeOnlineDistributionLists(int orgItemId)
    {
        // The paged lookup is called with 0 and int.MaxValue as its range arguments and null
        // filters. A null Items collection gives an empty array.
        var userDistributionLists = await _proxyProvider.ExchangeOnline.GetExchangeOnlineDistributionGroupsAsync(orgItemId, null, null, null, 0, int.MaxValue);
        if (userDistributionLists.Items == null)
            return [];

        var result = userDistributionLists.Items.ToArray(WebMapper.ToMailboxEODistributionGroupRow);

        return result;
    }

    public async Task<EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId)
    {
        var accountTypes = string.Join(',', OnlineMailboxAccountTypes.Select(x => (int)x));
        // A null response yields an empty array. Otherwise each account becomes a row flagged
        // IsO365Account, since all of them come from the Exchange Online lookup.
        var allOnlineAccs = await _proxyProvider.ExchangeOnline.GetExchangeOnlineAccountsAsync(orgItemId, accountTypes);
        if (allOnlineAccs == null)
            return [];

        var result = allOnlineAccs.Select(account => new EOMailboxRow
        {
            AccountId = account.AccountId,
            DisplayName = account.DisplayName,
            UserPrincipalName = account.UserPrincipalName,
            PrimaryEmailAddress = account.PrimaryEmailAddress,
            IsO365Account = true
        }).ToArray();

        return result;
    }

    /// <summary>
    /// Also used by SetOnPremiseMailboxOptions, where an empty result hides the force-archive
    /// option and prevents the quota-driven forwarding setup.
    /// </summary>
    public async Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int accountId)
    {
        var exchangeEmailAddresses = await _proxyProvider.ExchangeServer.GetMailboxEmailAddressesAsync(orgItemId, accountId);
        if (exchangeEmailAddresses == null)
            return [];

        var result = exchangeEmailAddresses.ToArray(WebMapper.ToExchangeEmailAddressUi);

        return result;
    }

    public async Task<ExchangeOnlineEmailAddressUi[]> GetExchangeOnlineEmailAddresses(int orgItemId, string primaryEmailAddress)
    {
        var eoEmailAddresses = await _proxyProvider.ExchangeOnline.GetMailboxEmailAddressAsync(orgItemId, primaryEmailAddress);
        if (eoEmailAddresses == null)
            return [];

        var result = eoEmailAddresses.ToArray(WebMapper.ToExchangeOnlineEmailAddressUi);

        return result;
    }

    public async Task<ExchangeAccountUi[]> GetExchangeAccounts(int orgItemId)
    {
        // The comma-separated account-type filter and the DisplayName sort column are passed as
        // literals, with 0 and int.MaxValue as the range arguments. Only PageItems is mapped, and
        // a null PageItems gives an empty array.
        var exchangeAccounts = (await _proxyProvider.ExchangeServer.GetAccountsPagedAsync(orgItemId,
            "1,3,10",
            "DisplayName",
            string.Empty,
            string.Empty,
            0,
            int.MaxValue, false, -1)).PageItems;
        if (exchangeAccounts == null)
            return [];

        var result = exchangeAccounts.ToArray(WebMapper.ToExchangeAccountUi);

        return result;
    }

    public async Task<OrganizationUserUi[]> GetOrganizationUsers(int orgItemId, OrganizationLocationsUi orgLocation)
    {
        // The location enum is passed as its integer value. Only PageUsers is used, and a null
        // PageUsers gives an empty array.
        var organizationUser = (await _proxyProvider.Organizations.GetOrganizationUsersPagedAsync(orgItemId, null, null, null, 0, int.MaxValue, (int)orgLocation, 0, null, string.Empty)).PageUsers;
        if (organizationUser == null)
            return [];

        var results = organizationUser.ToArray(WebMapper.ToOrganizationUserUi);

        return results;
    }

    public async Task<OrgUserDeletionOptions> GetOptions(int orgItemId, int packageId, int accountId)
    {
        // Starts the shared stopwatch. Every step below appends "Name: Nms; " to TimeTraceString
        // and restarts it, so each entry measures only the step before it.
        _stopwatch = Stopwatch.StartNew();

        try
        {
            // A failure here or in any step below that doesn't catch its own errors ends
            // GetOptions with the localized delete-mailbox ApiException, and the finally block
            // stops the stopwatch.
            var currentAccount = await GetCurrentAccount(orgItemId, accountId);

            var options = new OrgUserDeletionOptions
            {
                OrgItemId = orgItemId,
                AccountId = accountId,
                CurrentAccount = WebMapper.ToExchangeAccountUi(currentAccount)
            };

            options.TimeTraceString += $"GetCurrentAccount: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            var context = await _packageContextService.GetCachedPackageContext(packageId);

            options.TimeTraceString += $"GetCachedPackageContext: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            var effectiveUser = await _authorizedUserProvider.GetEffectiveUser();

            options.TimeTraceString += $"GetEffectiveUser: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            await SetRemoteAd(options);

            options.TimeTraceString += $"SetRemoteAd: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            SetLeaveO365User(options, context, currentAccount, effectiveUser);

            options.TimeTraceString += $"SetLeaveO365User: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            // SetDefaults must run before SetIsArchiveUser, SetPersonalFolder and
            // SetMailboxArchiving, because those overwrite the personal-folder and Exchange Online
            // archive flags it sets. Moving it later would reset their results.
            SetDefaults(options);

            options.TimeTraceString += $"SetDefaults: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            SetIsArchiveUser(options, context);

            options.TimeTraceString += $"SetIsArchiveUser: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            await SetPersonalFolder(options);

            options.TimeTraceString += $"SetPersonalFolder: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            // SetMailboxArchiving returns the live Exchange Online mailbox, or null, which
            // SetMailboxOptions needs, so the two must run in this order. SetMailboxArchiving
            // restarts the stopwatch as it returns, so the SetMailboxOptions entry covers only
            // that call.
            var currentExchangeOnlineMailbox = await SetMailboxArchiving(options, context, currentAccount);
            await SetMailboxOptions(options, context, currentAccount, currentExchangeOnlineMailbox);

            options.TimeTraceString += $"SetMailboxOptions: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            // No restart follows this call, so its time is counted in the SetThirdPartyConnectors
            // entry below.
            options.IsUserPasswordsExists = await _proxyProvider.Passwords.IsOrganizationUserPasswordsExistsAsync(accountId);

            await SetThirdPartyConnectors(options);

            options.TimeTraceString += $"SetThirdPartyConnectors: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            return options;
        }
        catch (Exception ex)
        {
            throw new ApiException(LocalizationHelper.Localize(this, "Error_EXCHANGE_DELETE_MAILBOX"), ex);
        }
        finally
        {
            _stopwatch.Stop();
        }
    }

    private async Task SetRemoteAd(OrgUserDeletionOptions options)
    {
        // Not caught here; a failure aborts GetOptions through its ApiException wrapper.
        options.DeleteFromRemoteAdVisible = await _proxyProvider.WindowsAgent.IsRemoteAdUserAsync(options.AccountId);
    }

    /// <summary>
    /// Shows the third-party connector section only when the offboarding preview reports
    /// connections with at least one license, and copies the preview into the UI model.
    /// </summary>
    private async Task SetThirdPartyConnectors(OrgUserDeletionOptions options)
    {
        try
        {
            var preview = await _proxyProvider.Connectors.GetOffboardPreviewAsync(options.OrgItemId, options.AccountId);
            // Covers three cases, each of which hides the section: no preview, no connections, or
            // a zero license count.
            if (preview == null || !preview.HasConnections || preview.TotalLicenseCount == 0)
            {
                options.ThirdPartyConnectorsVisible = false;
                return;
            }

            options.ThirdPartyConnectorsVisible = true;
            options.ThirdPartyOffboardPreview = new ConnectorOffboardPreviewUi
            {
                HasConnections = preview.HasConnections,
                TotalLicenseCount = preview.TotalLicenseCount,
                TotalMonthlyCostRecoverable = preview.TotalMonthlyCostRecoverable,
                Currency = preview.Currency,
                AnyAccountDeletable = preview.AnyAccountDeletable,
                Items = (preview.Items ?? new List<EnterpriseServer.Base.Connectors.ConnectorOffboardPreviewItemInfo>()).Select(i => new ConnectorOffboardPreviewItemUi
                {
                    ConnectionId = i.ConnectionId,
                    ConnectorKey = i.ConnectorKey,
                    ConnectionName = i.ConnectionName,
                    LicenseCount = i.LicenseCount,
                    MonthlyCostRecoverable = i.MonthlyCostRecoverable,
                    Currency = i.Currency,
                    CanDeleteAccount = i.CanDeleteAccount,
                    CannotDeleteReason = i.CannotDeleteReason
                }).ToArray()
            };

            options.DeleteThirdPartyAccountsEnabled = preview.AnyAccountDeletable;
            // When no connected account can be deleted, the delete checkbox is unchecked and the
            // first non-empty CannotDeleteReason among the items is shown. If every reason is
            // empty, the reason is null.
            if (!preview.AnyAccountDeletable)
            {
                options.DeleteThirdPartyAccountsChecked = false;
                options.DeleteThirdPartyAccountsDisabledReason = options.ThirdPartyOffboardPreview.Items
                    .Select(i => i.CannotDeleteReason).FirstOrDefault(r => !string.IsNullOrEmpty(r));
            }
        }
        catch (Exception ex)
        {
            // Any failure hides the section and logs the full exception text, with the
            // organization id formatted invariantly, instead of failing GetOptions.
            options.ThirdPartyConnectorsVisible = false;
            await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.Controller,
                nameof(SetThirdPartyConnectors), options.OrgItemId.ToString(System.Globalization.CultureInfo.InvariantCulture), ex.ToString());
        }
    }

    private void SetLeaveO365User(
        OrgUserDeletionOptions options,
        PackageContext context,
        ExchangeAccount currentAccount,
        UserInfo effectiveUser)
    {
        // The option is shown only for O365 accounts. Administrators may always use it, and other
        // users only when the package quota allows it.
        options.LeaveO365UserVisible = currentAccount.IsO365Account;
        options.LeaveO365UserEnabled = effectiveUser.Role == UserRole.Administrator ||
                                       PackageContextHelper.CheckQuota(context, "Mos.EnableLeavingDeletedUserInOffice365");
    }

    private void SetIsArchiveUser(
        OrgUserDeletionOptions options,
        PackageContext context)
    {
        // Three outcomes: without the deleted-users quota the archive option is unchecked and
        // disabled; with forced archiving it is checked and disabled; otherwise it is unchecked
        // and IsArchiveUserEnabled keeps whatever value it already held.
        if (!PackageContextHelper.CheckQuota(context, "HostedSolution.DeletedUsers"))
        {
            options.IsArchiveUserChecked = false;
            options.IsArchiveUserEnabled = false;

            return;
        }

        if (PackageContextHelper.CheckQuota(context, "HostedSolution.ForceUserArchivingOnDeletion"))
        {
            options.IsArchiveUserChecked = true;
            options.IsArchiveUserEnabled = false;
            return;
        }

        options.IsArchiveUserChecked = false;
    }

    private void SetDefaults(OrgUserDeletionOptions options)
    {
        // Baseline flags that later steps may change. The Exchange Online archive checkboxes start
        // checked but hidden until SetMailboxArchiving reveals them, and the personal-folder
        // option starts visible and checked until SetPersonalFolder finds no folder.
        options.EnableForceArchiveChecked = false;
        options.EnableForceArchiveVisible = false;

        options.EnableExchangeOnlineMailboxArchiveVisible = false;
        options.EnableExchangeOnlineMailboxArchiveChecked = true;

        options.EnableExchangeOnlineArchiveMailboxArchiveVisible = false;
        options.EnableExchangeOnlineArchiveMailboxArchiveChecked = true;

        options.IsDeletePersonalFolderVisible = true;
        options.IsDeletePersonalFolderChecked = true;
    }

    private async Task SetPersonalFolder(OrgUserDeletionOptions options)
    {
        // A failure of this lookup is not caught and aborts GetOptions. Only the statistics call
        // below has its own handling.
        var personalFolder = await _proxyProvider.CynedexCloudFolders.GetPersonalFolderAsync(options.OrgItemId, options.AccountId, false);
        // Loading user permissions and showing their section both depend only on whether a
        // personal folder exists.
        options.LoadUserPermissions = personalFolder != null;
        options.SectionUsersPermissionsVisible = personalFolder != null;
        if (personalFolder == null)
        {
            options.IsDeletePersonalFolderChecked = false;
            options.IsDeletePersonalFolderVisible = false;
        }
        else
        {
            try
            {
                var stats = await _proxyProvider.CynedexCloudFolders.GetPersonalFolderStatsAsync(options.OrgItemId, options.AccountId);
                // Stores the used space in kilobytes, for example SizeInBytes 2048 gives 2.0.
                options.PersonalFolderUsedSpace = stats.SizeInBytes / 1024.0;
                options.PersonalFolderFilesCount = stats.FilesCount;
            }
            catch (Exception ex)
            {
                // A statistics failure adds a localized message for the UI and is logged. The used
                // space and file count keep their previous values.
                options.ErrorMessges.Add(LocalizationHelper.Localize(this, "Error_FolderStatistics"));
                await _proxyProvider.Auth.WriteAuditLogAsync(
                    AuditLogSeverity.Error,
                    AuditLogSource.Controller,
                    nameof(SetPersonalFolder),
                    null,
                    $"{ex.Message}"
                );
            }
        }
    }

    /// <summary>
    /// Runs the Exchange Online part only for a non-null O365 account that isn't marked
    /// O365WrongAccount, and only when mailbox archiving is enabled in the package. Otherwise it
    /// returns null and leaves the hidden defaults from SetDefaults.
    /// </summary>
    private async Task<ExchangeOnlineMailbox> SetMailboxArchiving(
        OrgUserDeletionOptions options,
        PackageContext context,
        ExchangeAccount currentAccount)
    {
        ExchangeOnlineMailbox currentExchangeOnlineMailbox = null;

        if (currentAccount != null &&
            currentAccount.IsO365Account &&
            !currentAccount.O365WrongAccount &&
            PackageContextHelper.CheckQuota(context, "Mos.EnableMailboxArchiving"))
        {
            var currentMailboxResult = await GetCurrentExchangeOnlineMailbox(options, currentAccount);
            currentExchangeOnlineMailbox = currentMailboxResult.Mailbox;
            // Decides whether a mailbox exists. A definitive answer comes from the live mailbox;
            // if the live lookup failed, the stored account type decides instead.
            var hasOnlineMailbox = ResolveHasOnlineMailbox(currentMailboxResult.Mailbox,
                currentMailboxResult.LiveLookupFailed, currentAccount.AccountType);

            // Records in the trace that the stored-type fallback was used and what it decided.
            if (currentMailboxResult.LiveLookupFailed)
                options.TimeTraceString += $"LiveMailboxLookupFailed(stored type {currentAccount.AccountType}, " +
                                           $"hasMailbox={hasOnlineMailbox}); ";

            options.TimeTraceString += $"GetCurrentExchangeOnlineMailbox: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            // The mailbox archive option is always shown here. It is disabled and marked as not
            // existing when no mailbox was resolved.
            options.EnableExchangeOnlineMailboxArchiveVisible = true;
            options.EnableExchangeOnlineMailboxArchiveEnabled = hasOnlineMailbox;
            options.EnableExchangeOnlineMailboxArchiveMailboxNotExist = !hasOnlineMailbox;

            try
            {
                // A failure of the features call is logged and leaves the archive-mailbox option
                // as SetDefaults left it, hidden and checked.
                var features = await _proxyProvider.ExchangeOnline.GetMailboxFeaturesWithUsingOwnRunSpaceAsync(options.OrgItemId, currentAccount.PrimaryEmailAddress);

                options.TimeTraceString += $"GetMailboxFeaturesAsync: {_stopwatch.ElapsedMilliseconds}ms; ";
                _stopwatch.Restart();

                options.EnableExchangeOnlineArchiveMailboxArchiveVisible = true;
                options.EnableExchangeOnlineArchiveMailboxArchiveEnabled = features.ArchiveEnabled;
                options.EnableExchangeOnlineArchiveMailboxArchiveMailboxNotExist = !features.ArchiveEnabled;
            }
            catch (Exception ex)
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.Controller, nameof(GetOptions), null, ex.Message);
            }

            // check if current user has access rights to export mailbox to PST
            if ((options.EnableExchangeOnlineMailboxArchiveEnabled && options.EnableExchangeOnlineMailboxArchiveVisible) ||
                (options.EnableExchangeOnlineArchiveMailboxArchiveEnabled && options.EnableExchangeOnlineArchiveMailboxArchiveVisible))
                await DisableMailboxArchivingWithoutPermissions(options);
        }
        // Also reached when the Exchange Online branch was skipped, so the time spent here never
        // appears in the trace.
        _stopwatch.Restart();
        return currentExchangeOnlineMailbox;
    }

    /// <summary>
    /// If the organization lacks any permission needed to export mailboxes, disables both Exchange
    /// Online archive options and flags them as missing permissions.
    /// </summary>
    private async Task DisableMailboxArchivingWithoutPermissions(OrgUserDeletionOptions options)
    {
        try
        {
            var missingApplicationPermissions =
                await _proxyProvider.MicrosoftOnline.GetMissingMailboxArchiveExportPermissionsAsync(options.OrgItemId);

            options.TimeTraceString += $"GetMissingMailboxArchiveExportPermissionsAsync: {_stopwatch.ElapsedMilliseconds}ms; ";
            _stopwatch.Restart();

            // A null or empty array leaves both options as they were.
            if (missingApplicationPermissions is { Length: > 0 })
            {
                options.EnableExchangeOnlineMailboxArchiveEnabled = false;
                options.EnableExchangeOnlineMailboxArchivePermissionsMissing = true;

                options.EnableExchangeOnlineArchiveMailboxArchiveEnabled = false;
                options.EnableExchangeOnlineArchiveMailboxArchivePermissionsMissing = true;
            }
        }
        catch (Exception ex)
        {
            // A failed permission check is logged under the GetOptions name and leaves the options
            // enabled as before.
            await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.Controller, nameof(GetOptions), null, ex.Message);
        }
    }

    /// <summary>
    /// Example: the lookup failed and the stored type is an online mailbox type, so the result is
    /// true even with no live mailbox. If the lookup succeeded but returned null, the result is
    /// false.
    /// </summary>
    public static bool ResolveHasOnlineMailbox(
        ExchangeOnlineMailbox liveMailbox,
        bool liveLookupFailed,
        ExchangeAccountType storedType)
    {
        return liveLookupFailed
            ? storedType.IsOnlineMailboxType()
            : liveMailbox != null && IsMailboxTypeMatch(liveMailbox.TypeDetails);
    }

    /// <summary>
    /// Walks the exception and all its inner exceptions. A null message counts as empty, and
    /// matching is case-insensitive substring search, so a wrapper whose inner exception mentions
    /// "couldn't be found" returns true.
    /// </summary>
    public static bool IsMailboxNotFound(Exception exception)
    {
        for (var current = exception; current != null; current = current.InnerException)
        {
            var message = current.Message ?? string.Empty;
            if (message.Contains("couldn't be found", StringComparison.OrdinalIgnoreCase) ||
                message.Contains("ManagementObjectNotFoundException", StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only these four recipient type details count as a usable mailbox. Any other type details
    /// from the live lookup make ResolveHasOnlineMailbox return false.
    /// </summary>
    private static bool IsMailboxTypeMatch(ExchangeOnlineRecipientTypeDetails typeDetails) =>
        typeDetails == ExchangeOnlineRecipientTypeDetails.UserMailbox ||
        typeDetails == ExchangeOnlineRecipientTypeDetails.LinkedMailbox ||
        typeDetails == ExchangeOnlineRecipientTypeDetails.SharedMailbox ||
        typeDetails == ExchangeOnlineRecipientTypeDetails.RoomMailbox;

    /// <summary>
    /// Three paths. An on-premise mailbox type in a package with an "Exchange" group gets the full
    /// on-premise setup. An O365 account gets forwarding only when SetMailboxArchiving found a live
    /// mailbox. Anything else has force-archive and forwarding hidden and unchecked.
    /// </summary>
    private async Task SetMailboxOptions(
        OrgUserDeletionOptions options,
        PackageContext context,
        ExchangeAccount currentAccount,
        ExchangeOnlineMailbox currentExchangeOnlineMailbox)
    {
        if (IsOnPremiseMailboxAccount(currentAccount) &&
            context.Groups.ContainsKey("Exchange"))
        {
            await SetOnPremiseMailboxOptions(options, context, currentAccount, currentExchangeOnlineMailbox);
        }
        else if (currentAccount.IsO365Account)
        {
            if (currentExchangeOnlineMailbox != null)
            {
                options.EmailForwardingEnabledVisible = true;
                // Tells the UI to load Exchange Online addresses for the live mailbox's primary
                // address, which may differ from the stored one.
                options.LoadExchangeOnlineEmailAddressesFor = currentExchangeOnlineMailbox.PrimaryEmailAddress;
            }
        }
        else
        {
            options.EnableForceArchiveVisible = false;
            options.EnableForceArchiveChecked = false;

            options.EmailForwardingEnabledVisible = false;
            options.EmailForwardingEnabledChecked = false;
        }
    }

    private async Task SetOnPremiseMailboxOptions(
        OrgUserDeletionOptions options,
        PackageContext context,
        ExchangeAccount currentAccount,
        ExchangeOnlineMailbox currentExchangeOnlineMailbox
        )
    {
        // Fetched first because its AllowLitigationHold flag decides, at the end, whether all
        // controls are disabled.
        var mailboxPlan = await _proxyProvider.ExchangeServer.GetExchangeMailboxPlanAsync(options.OrgItemId, currentAccount.MailboxPlanId);
        var emailAddresses = await GetEmailAddresses(options.OrgItemId, options.AccountId);
        // Force archiving is offered only when the quota allows it and the account has at least
        // one email address.
        if (PackageContextHelper.CheckQuota(context, "Exchange2013.EnableMailboxArchivingOnDeletion") && emailAddresses.Any())
        {
            await SetEnableForceArchiveOptions(options, context);
        }
        else
            options.EnableForceArchiveVisible = false;

        // email forwarding
        if (PackageContextHelper.CheckQuota(context, "Exchange2013.EmailForwardingOnDeletion") && emailAddresses.Any())
        {
            SetEmailForwardingOptions(options, context);
        }
        else if (currentAccount.IsO365Account && currentExchangeOnlineMailbox != null)
        {
            options.EmailForwardingEnabledVisible = true;
        }
        else
            options.EmailForwardingEnabledVisible = false;

        // A plan that allows litigation hold disables the form's controls and adds a localized
        // error, whatever the steps above decided.
        if (mailboxPlan.AllowLitigationHold)
        {
            options.DisableControls = true;
            options.ErrorMessges.Add(LocalizationHelper.Localize(this, "Error_MAILBOX_ON_LITIGATION_HOLD"));
        }
    }

    private static void SetEmailForwardingOptions(
        OrgUserDeletionOptions options,
        PackageContext context)
    {
        options.EmailForwardingEnabledVisible = true;
        // Forced forwarding is checked and disabled; otherwise it starts unchecked. Either way the
        // UI is told to load the mailbox's email addresses.
        if (PackageContextHelper.CheckQuota(context, "Exchange2013.ForceEmailForwardingOnUserDeletion"))
        {
            options.EmailForwardingEnabledChecked = true;
            options.EmailForwardingEnabledEnabled = false;
        }
        else
            options.EmailForwardingEnabledChecked = false;
        options.LoadEmailAddresses = true;
    }

    private async Task SetEnableForceArchiveOptions(
        OrgUserDeletionOptions options,
        PackageContext context)
    {
        var mailboxStatistics = await _proxyProvider.ExchangeServer.GetMailboxStatisticsAsync(options.OrgItemId, options.AccountId);
        // Example: TotalSize 104857600 gives 100. Convert.ToInt32 throws OverflowException if the
        // quotient does not fit in an int, and GetOptions turns that into its ApiException.
        var totalSize = Convert.ToInt32(mailboxStatistics.TotalSize / 1024 / 1024);
        options.EnableForceArchiveVisible = true;
        if (PackageContextHelper.CheckQuota(context, "Exchange2013.ForceMailboxArchivingOnUserDeletion"))
        {
            options.EnableForceArchiveChecked = true;
            options.EnableForceArchiveEnabled = false;
        }
        else
            options.EnableForceArchiveChecked = false;
        // ANDs the size check into the enabled flag. Forced archiving is already disabled, and
        // otherwise the option stays enabled only while the size is below 51200.
        options.EnableForceArchiveEnabled &= totalSize < MAX_MAILBOX_SIZE_FOR_ARCHIVING;
    }

    private static bool IsOnPremiseMailboxAccount(ExchangeAccount currentAccount)
    {
        return IsOnPremiseMailboxAccountType(currentAccount.AccountType);
    }

    // Online-only types (SharedOnlineMailbox, SharedOnlineArchiveMailbox, OnlineArchiveMailbox)
    // are not on-premise mailboxes.
    public static bool IsOnPremiseMailboxAccountType(ExchangeAccountType accountType)
    {
        // Any type that is neither a user or online mailbox nor one of the three listed
        // online-only types counts as on-premise.
        return !accountType.IsUserOrOnlineMailbox()
               && accountType != ExchangeAccountType.SharedOnlineMailbox
               && accountType != ExchangeAccountType.SharedOnlineArchiveMailbox
               && accountType != ExchangeAccountType.OnlineArchiveMailbox;
    }

    // Returns the live EXO mailbox plus whether the live lookup itself failed (transport error /
    // EXO unavailable), as distinct from a definitive "no such mailbox" answer.
    private async Task<(ExchangeOnlineMailbox Mailbox, bool LiveLookupFailed)> GetCurrentExchangeOnlineMailbox(OrgUserDeletionOptions options, ExchangeAccount currentAccount)
    {
        if (!currentAccount.IsO365Account)
            return (null, false);

        try
        {
            // Exceptions are classified in order: a message that IsMailboxNotFound recognises
            // means a definitive "no mailbox". Any other exception except cancellation means the
            // lookup failed.
            var mailbox = await _proxyProvider.ExchangeOnline.GetExchangeOnlineMailboxWithUsingOwnRunSpaceAsync(options.OrgItemId, currentAccount.PrimaryEmailAddress);
            return (mailbox, false);
        }
        catch (Exception ex) when (IsMailboxNotFound(ex))
        {
            // Genuine "user exists, no mailbox".
            return (null, false);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Cancellation isn't caught by either filter and propagates to GetOptions. Other
            // failures are logged and reported as a failed live lookup so that the stored type can
            // be used.
            await _proxyProvider.Auth.WriteAuditLogAsync(
                AuditLogSeverity.Error, AuditLogSource.Controller, nameof(GetOptions), null,
                "Live mailbox lookup failed, using the stored account type: " + ex.Message);
            return (null, true);
        }
    }

    /// <summary>
    /// Shared by GetOneDriveInfo and GetOptions. Exceptions from the proxy call are not handled
    /// here.
    /// </summary>
    private Task<ExchangeAccount> GetCurrentAccount(int orgItemId, int accountId)
        => _proxyProvider.ExchangeServer.GetAccountAsync(orgItemId, accountId);
}
