/*
 * Serves the web portal's Exchange Online mailbox pages by turning UI requests into calls on the
 * proxy provider's Exchange Online, Exchange Server, Organizations, Servers and Microsoft Online
 * clients, then mapping the results back to UI models. Bulk conversion first checks the package's
 * resource and shared mailbox quotas for the whole batch, then changes each mailbox type. A
 * separate call applies follow-up options per mailbox and collects the errors from each step into
 * one business exception. Feature and delegation saves read the current state first and send only
 * differences or dependent settings. The cached package context supplies quotas and resource
 * groups, which decide the mailbox types and bulk actions offered.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using TalleRex.Base;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using EmailSecurityRecipientProtectionReportFrequencyEnum = TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;
using HostedExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

/// <summary>
/// Holds only the injected collaborators and the self-trustee constant; each method reads what it
/// needs fresh from the proxies or the cached package context.
/// </summary>
public class EOMailboxService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;
    private readonly PackageContextService _packageContextService;
    /// <summary>
    /// Trustee name Exchange reports for a mailbox's own implicit permission; the send-as and
    /// delegation lists drop entries equal to it, comparing exactly and case-sensitively, so a
    /// mailbox is not listed as its own delegate.
    /// </summary>
    private const string NtAuthoritySelf = @"NT AUTHORITY\SELF";
    private readonly AccountsService _accountsService;
    private readonly PeerRoleService _peerRoleService;

    public EOMailboxService(IProxyProvider proxyProvider, PackageContextService packageContextService,
        AccountsService accountsService, PeerRoleService peerRoleService)
    {
        _proxyProvider = proxyProvider;
        _packageContextService = packageContextService;
        _accountsService = accountsService;
        _peerRoleService = peerRoleService;
    }

    /// <summary>
    /// Checks the quota for the whole batch before touching any mailbox, so a batch over quota
    /// changes nothing. After that each UPN is converted in turn, and the first negative provider
    /// result throws, leaving the mailboxes before it already converted.
    /// </summary>
    public async Task SetMailboxTypeForMultipleUsers(int orgItemId, ExchangeAccountType accountType,
        ConvertMailboxOptions convertOptions)
    {
        var checkingResult = await CheckMailboxTypesQuota(orgItemId, convertOptions.UserPrincipalNames, accountType);
        if (!checkingResult)
        {
            // Raised whenever the quota check returns false, which also covers target types that
            // the check does not handle.
            throw ApiExceptionHelper.CreateApiException(-2607);
        }

        foreach (var upn in convertOptions.UserPrincipalNames)
        {
            // The UI account type is sent as its int value; a negative result is treated as an
            // error code and mapped to an API exception.
            var result = await _proxyProvider.ExchangeOnline.SetMailboxTypeAsync(orgItemId, upn, (int) accountType);
            if (result < 0)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }

    /// <summary>
    /// Acts only for shared, room and equipment targets; for any other type every UPN is skipped
    /// and nothing happens. For each UPN all five option steps run, and each one records its
    /// failure instead of stopping. Only after the last step does a non-empty error list throw,
    /// which also stops the UPNs still to come.
    /// </summary>
    public async Task SetExtraOptionsForMultipleUsers(int orgItemId, ExchangeAccountType accountType,
        ConvertMailboxOptions convertOptions)
    {
        foreach (var upn in convertOptions.UserPrincipalNames)
        {
            //call it only for shared or room or equipment
            var condition = accountType == ExchangeAccountType.SharedMailbox ||
                            accountType == ExchangeAccountType.Room ||
                            accountType == ExchangeAccountType.Equipment;
            if (!condition) continue;

            // A fresh list for each UPN, so a thrown exception carries only the errors of the one
            // mailbox that failed.
            var errors = new List<BusinessError>();

            await DisableOrganizationUserAccount(orgItemId, convertOptions, upn, errors);
            await RemoveFromAllGroups(orgItemId, convertOptions, upn, errors);
            await SetMailboxPermissionToOtherUser(orgItemId, convertOptions, upn, errors);
            await HideFromAddressLists(orgItemId, convertOptions, upn, errors);
            await SetUserPassword(orgItemId, convertOptions, upn, errors);

            if (errors.Any())
            {
                throw new BusinessErrorException(errors.ToArray());
            }
        }
    }

    /// <summary>
    /// Does nothing unless ResetPassword is set. Looks up the accounts for the UPN and picks the
    /// first one that is a user, shared, remote shared, room or equipment mailbox. When none
    /// matches, no password is set and no error is recorded.
    /// </summary>
    private async Task SetUserPassword(int orgItemId, ConvertMailboxOptions convertOptions, string upn, List<BusinessError> errors)
    {
        if(!convertOptions.ResetPassword)
            return;
        
        try
        {
            var accounts = await _proxyProvider.ExchangeServer.GetAccountsByAccountNameAsync(upn);
            var account = Array.Find(accounts,
                a => a.AccountType == HostedExchangeAccountType.RemoteSharedMailbox ||
                     a.AccountType == HostedExchangeAccountType.Room ||
                     a.AccountType == HostedExchangeAccountType.Equipment ||
                     a.AccountType == HostedExchangeAccountType.SharedMailbox ||
                     a.AccountType == HostedExchangeAccountType.User);
            if (account is not null)
            {
                await _proxyProvider.Organizations.SetUserPasswordAsync(orgItemId, account.AccountId,
                    convertOptions.Password);
            }
        }
        catch (BusinessErrorException e)
        {
            // Business errors keep their own codes; any other exception is recorded under the
            // option's name with its message.
            errors.AddRange(e.Errors!);
        }
        catch (Exception e)
        {
            errors.Add(new BusinessError {Code = nameof(ConvertMailboxOptions.ResetPassword), Message = e.Message});
        }
    }

    /// <summary>
    /// Runs only when HideFromGlobalAddressLists is set; a failure is recorded in the shared list
    /// instead of being thrown.
    /// </summary>
    private async Task HideFromAddressLists(
        int orgItemId, ConvertMailboxOptions convertOptions, string upn, List<BusinessError> errors)
    {
        if (!convertOptions.HideFromGlobalAddressLists)
            return;

        try
        {
            await _proxyProvider.ExchangeOnline.HideMailboxFromAddressListsAsync(orgItemId, upn);
        }
        catch (BusinessErrorException e)
        {
            errors.AddRange(e.Errors!);
        }
        catch (Exception e)
        {
            errors.Add(new BusinessError {Code = "HideFromGlobalAddressList", Message = e.Message});
        }
    }

    /// <summary>
    /// The automapping address wins when both addresses are given. With neither, success stays true
    /// and nothing is recorded. This step has no try/catch, so a provider exception leaves
    /// SetExtraOptionsForMultipleUsers at once instead of being collected.
    /// </summary>
    private async Task SetMailboxPermissionToOtherUser(int orgItemId, ConvertMailboxOptions convertOptions, string upn,
        List<BusinessError> errors)
    {
        var success = true;
        if (convertOptions.AddressForFullAccessWithAutomapping != null)
        {
            // true is passed only for the with-automapping address and false for the other one; a
            // false return from the provider is recorded as a generic failure.
            success = await _proxyProvider.ExchangeOnline.AddMailboxPermissionFullAccessAsync(orgItemId, upn, convertOptions.AddressForFullAccessWithAutomapping, true);
        }
        else if (convertOptions.AddressForFullAccessWithoutAutomapping != null)
        {
            success = await _proxyProvider.ExchangeOnline.AddMailboxPermissionFullAccessAsync(orgItemId, upn, convertOptions.AddressForFullAccessWithoutAutomapping, false);
        }

        if (!success)
        {
            errors.Add(new BusinessError {Code = "SetMailboxPermissionFullAccess", Message = "Failed to set mailbox permission"});
        }
    }

    /// <summary>
    /// Runs only when DisableSignIn is set; failures are recorded under the DisableUserAccount code
    /// or kept as business errors.
    /// </summary>
    private async Task DisableOrganizationUserAccount(int orgItemId, ConvertMailboxOptions convertOptions, string upn,
        List<BusinessError> errors)
    {
        if (!convertOptions.DisableSignIn)
            return;
        try
        {
            await _proxyProvider.Organizations.DisableOrganizationUserAccountAsync(orgItemId, upn);
        }
        catch (BusinessErrorException e)
        {
            errors.AddRange(e.Errors!);
        }
        catch (Exception e)
        {
            errors.Add(new BusinessError {Code = "DisableUserAccount", Message = e.Message});
        }
    }

    /// <summary>
    /// Wraps the group removal so that any failure becomes a recorded error. A failure partway
    /// through leaves the groups already handled removed.
    /// </summary>
    private async Task RemoveFromAllGroups(int orgItemId, ConvertMailboxOptions convertOptions, string upn,
        List<BusinessError> errors)
    {
        if (!convertOptions.RemoveFromAllGroups)
            return;

        try
        {
            await RemoveFromAllGroups(orgItemId, upn);
        }
        catch (BusinessErrorException e)
        {
            errors.AddRange(e.Errors!);
        }
        catch (Exception e)
        {
            errors.Add(new BusinessError {Code = nameof(ConvertMailboxOptions.RemoveFromAllGroups), Message = e.Message});
        }
    }

    /// <summary>
    /// Removes the user from its security groups with one call per group, then from its
    /// distribution groups in one save. That save lists every current group in the plain list and
    /// leaves the New list empty. This matches the delegation update shape, where the plain list
    /// holds entries to remove and the New list entries to add.
    /// </summary>
    private async Task RemoveFromAllGroups(int orgItemId, string upn)
    {
        var account = await _proxyProvider.ExchangeServer.GetUserByAccountNameAsync(upn);
        // Asks only for security groups and not for default ones, so memberships in default
        // security groups are not part of this removal.
        var memberGroupsBySecurityGroup = await _accountsService.GetUserMemberOf(orgItemId, account.AccountID,
            new ExchangeAccountOptions
            {
                SecurityGroups = true,
                DefaultSecurityGroups = false
            });
        foreach (var group in memberGroupsBySecurityGroup)
        {
            // Groups are addressed by account name. A failing call stops the loop, and the
            // distribution-group step is then skipped.
            await _proxyProvider.Organizations.DeleteObjectFromSecurityGroupAsync(orgItemId, account.AccountID, group.AccountName);
        }

        var memberGroupsByDistributionGroups = (await _proxyProvider.ExchangeOnline.GetMailboxMemberOfAsync(orgItemId, upn))
            .DistributionGroups;
        var update = new ExchangeOnlineMailboxMemberOfUpdate
        {
            DistributionGroups = memberGroupsByDistributionGroups,
            NewDistributionGroups = []
        };

        await _proxyProvider.ExchangeOnline.SaveMailboxMemberOfAsync(orgItemId, upn, update);
    }

    /// <summary>
    /// Returns true when converting the given UPNs keeps the target type within its allocated
    /// quota. Accounts already of the target kind are subtracted from the request, and an
    /// allocation of -1 always passes. Example: 10 shared allowed, 8 in use, 3 requested with 1
    /// already shared gives requestedCount 2, and 10 &gt;= 8 + 2 is true. With none already shared,
    /// 10 &gt;= 11 is false.
    /// </summary>
    private async Task<bool> CheckMailboxTypesQuota(int orgItemId, string[] userPrincipalNames, ExchangeAccountType accountType)
    {
        var statisticsInternal = await _proxyProvider.Organizations.GetOrganizationStatisticsByOrganizationAsync(orgItemId);
        var statistics = statisticsInternal.ToOrganizationStatisticsUi();

        var orgUsers = new List<OrganizationUserUi>();
        foreach (var upn in userPrincipalNames)
        {
            // Makes one account lookup per UPN. Each result is mapped to OrganizationUserUi so
            // that its current AccountType can be compared with the target.
            orgUsers.Add((await _proxyProvider.Organizations.GetAccountByUserPrincipalNameAsync(upn)).ToOrganizationUserUi());
        }

        var requestedCount = orgUsers.Count;

        switch (accountType)
        {
            // Remote shared and user targets always pass without a quota check; any type not
            // listed in the switch always fails.
            case ExchangeAccountType.RemoteSharedMailbox:
                return true;
            case ExchangeAccountType.Room:
            case ExchangeAccountType.Equipment:
                if (statistics.AllocatedO365ResourceMailboxes == -1)
                    return true;
                // Room and equipment share one resource quota, so an account that is already
                // either kind is not counted again.
                requestedCount -= orgUsers.Count(x =>
                    x.AccountType == ExchangeAccountType.Room ||
                    x.AccountType == ExchangeAccountType.Equipment
                );
                return statistics.AllocatedO365ResourceMailboxes >= statistics.O365ResourceMailboxes + requestedCount;
            case ExchangeAccountType.User:
                return true;
            case ExchangeAccountType.SharedMailbox:
                if (statistics.AllocatedO365SharedMailboxes == -1)
                    return true;
                // Only accounts that are already SharedMailbox are subtracted; a remote shared
                // account still counts against the shared quota.
                requestedCount -= orgUsers.Count(x =>
                    x.AccountType == ExchangeAccountType.SharedMailbox
                );
                return statistics.AllocatedO365SharedMailboxes >= statistics.O365SharedMailboxes + requestedCount;
            default:
                return false;
        }
    }

    /// <summary>
    /// User is always offered. Room and equipment are added together when the package's resource
    /// mailbox quota exists with a nonzero allocation, and shared mailbox when the shared quota
    /// does. A missing key acts like zero, and any nonzero value, including -1, enables the type.
    /// </summary>
    public async Task<ExchangeAccountType[]> GetExchangeOnlineMailboxTypes(int packageId)
    {
        var package = await _packageContextService.GetCachedPackageContext(packageId);
        var result = new List<ExchangeAccountType>
        {
            ExchangeAccountType.User
        };

        if (package.Quotas.ContainsKey("Mos.Office365ResourceMailboxes") &&
            package.Quotas["Mos.Office365ResourceMailboxes"].QuotaAllocatedValue != 0)
        {
            result.Add(ExchangeAccountType.Room);
            result.Add(ExchangeAccountType.Equipment);
        }

        if (package.Quotas.ContainsKey("Mos.Office365SharedMailboxes") &&
            package.Quotas["Mos.Office365SharedMailboxes"].QuotaAllocatedValue != 0)
        {
            result.Add(ExchangeAccountType.SharedMailbox);
        }

        return result.ToArray();
    }

    /// <summary>
    /// Builds the bulk action list in a fixed order. Convert comes first, then set and unset email
    /// security when the package has the EmailSecurity resource group. Enable and disable daily
    /// journal follow only when email security is on and daily journal settings are enabled for the
    /// package. The four actions offered to every package come last.
    /// </summary>
    public async Task<EOMailboxActionTypes[]> GetExchangeOnlineMailboxActions(int packageId)
    {
        List<EOMailboxActionTypes> actionList =
        [
            EOMailboxActionTypes.ConvertMailbox,
        ];

        var package = await _packageContextService.GetCachedPackageContext(packageId);
        // The resource group key comes from mapping ResourceGroupsUi.EmailSecurity to its string
        // form; the journal setting is fetched whether or not that group exists.
        bool isEmailSecurityEnabled = package.Groups.ContainsKey(WebMapper.ToStringValue(ResourceGroupsUi.EmailSecurity));
        bool isDailyJournalEmailEnabled = await _proxyProvider.Servers.IsDailyJournalEmailsSettingsEnabledAsync(packageId); 
        if (isEmailSecurityEnabled)
        {
            actionList.Add(EOMailboxActionTypes.SetEmailSecurity);
            actionList.Add(EOMailboxActionTypes.UnsetEmailSecurity);
        }

        if (isEmailSecurityEnabled && isDailyJournalEmailEnabled)
        {
            actionList.Add(EOMailboxActionTypes.EnableDailyJournalEmail);
            actionList.Add(EOMailboxActionTypes.DisableDailyJournalEmail);
        }

        // These are appended last so that they follow any optional actions in the list order.
        actionList.Add(EOMailboxActionTypes.SetSignature);
        actionList.Add(EOMailboxActionTypes.SetServiceLevel);
        actionList.Add(EOMailboxActionTypes.SetLocation);
        actionList.Add(EOMailboxActionTypes.EnableArchiving);

        return actionList.ToArray();
    }

    public async Task<EOMailboxRow[]> GetExchangeOnlineMailboxesPaged(EOMailboxTablePagedFilter filter, int packageId)
    {
        // The provider applies column filtering, sorting and paging; for example PageIndex 2 with
        // PageSize 25 asks for rows from 50. The location and archive filters below run only on
        // the returned page, so a page can hold fewer than PageSize rows.
        var tableItems = await _proxyProvider.ExchangeOnline.GetExchangeOnlineMailboxesAsync(
            itemId: filter.OrgItemId,
            // get specific account types to speed up just a bit 
            accountTypes: GetAccountTypes(filter),
            filterColumn: filter.FilterColumn,
            filterValue: filter.FilterValue,
            sortColumn: filter.OrderBy?.ToUpperInvariant(), // upper case needed to sort correctly on sproc side
            startRow: filter.PageIndex * filter.PageSize,
            maximumRows: filter.PageSize,
            writeErrorToLog: true,
            populateEmailSecurity: false,
            simpleVariant: false); // the full variant: archive sizes and limits from the mailbox statistics

        // A LocationForFilter of -1 turns the location filter off; any other value keeps only
        // mailboxes with exactly that location id.
        return tableItems.Items
            .Where(m =>
            {
                if (filter.LocationForFilter != -1)
                {
                    return m.OrganizationLocationId == filter.LocationForFilter;
                }

                return true;
            })
            .Where(m => MatchesArchiveFilter(m.ArchiveEnabled, filter.ArchiveFilter))
            .ToArray()
            .ToArray(m => m.ToEOMailboxRow());
    }

    /// <summary>
    /// Any archive filter value other than Enabled or Disabled lets every mailbox through.
    /// </summary>
    private static bool MatchesArchiveFilter(bool archiveEnabled, EOMailboxArchiveFilter archiveFilter)
    {
        return archiveFilter switch
        {
            EOMailboxArchiveFilter.Enabled => archiveEnabled,
            EOMailboxArchiveFilter.Disabled => !archiveEnabled,
            _ => true,
        };
    }

    /// <summary>
    /// Resolves the local account id for an Exchange Online identity through a single provider
    /// call.
    /// </summary>
    private async Task<int> GetAccountId(int orgItemId, string userPrincipalName)
    {
        return await _proxyProvider.ExchangeOnline.GetAccountIdByEoIdentityAsync(orgItemId, userPrincipalName);
    }

    /// <summary>
    /// Builds the comma-separated account type list from the filter's display flags. With no flag
    /// set it falls back to users only and gives "0"; with all three set it gives "0,1,2,3". The
    /// numeric codes are the same as in the parameterless overload below.
    /// </summary>
    private string GetAccountTypes(EOMailboxTablePagedFilter filter)
    {
        var types = new List<string>();

        if (!(filter.DisplayUserMailboxes) && !(filter.DisplayResourceMailboxes) && !(filter.DisplaySharedMailboxes))
        {
            types.Add(0.ToString()); // 0 = User
        }

        if (filter.DisplayUserMailboxes)
        {
            types.Add(0.ToString()); // 0 = User
        }

        if (filter.DisplaySharedMailboxes)
        {
            types.Add(1.ToString()); // 1 = SharedMailbox
        }

        if (filter.DisplayResourceMailboxes)
        {
            types.AddRange(new[] {2.ToString(), 3.ToString()}); // 2 = Room, 3 = Equipment
        }

        return string.Join(",", types);
    }

    /// <summary>
    /// Lists every mailbox type the paged filter can select, formatted with the invariant culture,
    /// for the unpaged mailbox listing.
    /// </summary>
    private static string GetAccountTypes()
    {
        var accountTypes = new List<string>
        {
            0.ToString(CultureInfo.InvariantCulture), // 0 = User
            1.ToString(CultureInfo.InvariantCulture), // 1 = SharedMailbox
            2.ToString(CultureInfo.InvariantCulture), // 2 = Room
            3.ToString(CultureInfo.InvariantCulture) // 3 = Equipment
        };

        return string.Join(",", accountTypes);
    }

    /// <summary>
    /// Returns null when the account has no signature settings or has a negative signature id. It
    /// also returns null when that id is not among the organization's signatures.
    /// </summary>
    public async Task<string> GetMailboxSignatureName(int orgItemId, int accountId)
    {
        EmailSignatureSettings accountSignatureSettings = await _proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(accountId, orgItemId);
        if (accountSignatureSettings is null || accountSignatureSettings.SignatureId < 0) return null;
        var orgSignatures = await _proxyProvider.Organizations.GetOrganizationEmailSignaturesAsync(orgItemId);
        EmailSignature accountSignature = orgSignatures.FirstOrDefault(s => s.ID == accountSignatureSettings.SignatureId);
        return accountSignature?.Name;
    }

    /// <summary>
    /// Starts from the provider's mailbox features and fills the portal-side fields in order: email
    /// security group presence, daily journal availability, local signature blocking, signature
    /// ids, disclaimer and archive licensing. Email security state and the journal report are
    /// fetched only when their feature is available. Each remote step appends its elapsed time to
    /// StopwatchLog through AddStopwatchLog, which also restarts the timer.
    /// </summary>
    public async Task<ExchangeOnlineMailBoxFeaturesUi> GetMailboxFeatures(
        int orgItemId, int packageId, int accountId, string mailboxName)
    {
        var features = await _proxyProvider.ExchangeOnline.GetMailboxFeaturesAsync(orgItemId, mailboxName);
        var result = features.ToExchangeOnlineMailBoxFeaturesUi();

        // Started after the feature fetch, so that first call does not appear in the timing log.
        var sw = Stopwatch.StartNew();

        var package = await _packageContextService.GetCachedPackageContext(packageId);
        // Checks the package for the EmailSecurity resource group by its literal key.
        result.IsEmailSecurityGroupExist = package.Groups.ContainsKey("EmailSecurity");
        AddStopwatchLog(sw, nameof(_packageContextService.GetCachedPackageContext), result);
        result.IsDailyJournalEmailEnabled = await _proxyProvider.Servers.IsDailyJournalEmailsSettingsEnabledAsync(packageId);
        AddStopwatchLog(sw, nameof(_proxyProvider.Servers.IsDailyJournalEmailsSettingsEnabledAsync), result);
        var settings = await _proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(accountId, orgItemId);
        AddStopwatchLog(sw, nameof(_proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync), result);
        if(settings != null)
        {
            result.BlockLocalSignatures = settings.BlockLocalSignatures;
        }

        var EmailSignatures = await _proxyProvider.ExchangeServer.GetExchangeAccountSignatureIdsAsync(accountId, orgItemId);
        // The null-conditional access leaves both signature ids null when no signature record
        // comes back.
        result.EmailSignatureId = EmailSignatures?.SignatureId;
        result.EmailReplySignatureId = EmailSignatures?.ReplySignatureId;
        AddStopwatchLog(sw, nameof(_proxyProvider.ExchangeServer.GetExchangeAccountSignatureIdsAsync), result);

        result.DisclaimerId = await _proxyProvider.ExchangeServer.GetExchangeAccountDisclaimerIdAsync(orgItemId, accountId);
        // Does not throw: a non-positive account id or any licence lookup failure gives
        // MailboxArchiveLicense.Unknown.
        var archiveLicense = await GetArchiveLicense(orgItemId, accountId);
        result.ArchiveLicensed = archiveLicense.ArchiveIncluded;
        result.AutoExpandingArchiveLicensed = archiveLicense.AutoExpandingArchiveIncluded;
        result.ExchangeLicenseNames = archiveLicense.LicenseNames;
        AddStopwatchLog(sw, nameof(GetArchiveLicense), result);
        if (result.IsEmailSecurityGroupExist)
        {
            result.EmailSecurity = await _proxyProvider.ExchangeOnline.IsEmailSecurityEnabledAsync(orgItemId, mailboxName);
            AddStopwatchLog(sw, nameof(_proxyProvider.ExchangeOnline.IsEmailSecurityEnabledAsync), result);
        }

        if (result.IsDailyJournalEmailEnabled)
        {
            var exchangeHelper = new ExchangeHelper(_proxyProvider);
            // Fetched before the report because both branches below can fall back to it.
            var defaultProtectionReportFrequency =
                await exchangeHelper.GetDefaultEmailSecurityRecipientProtectionReportFrequencyAsync(_peerRoleService, orgItemId, packageId);
            AddStopwatchLog(sw, "GetDefaultEmailSecurityRecipientProtectionReportFrequency", result);

            EmailSecurityRecipientProtectionReport report = await _proxyProvider.ExchangeOnline.GetRecipientProtectionReportAsync(orgItemId, mailboxName);
            AddStopwatchLog(sw, nameof(_proxyProvider.ExchangeOnline.GetRecipientProtectionReportAsync), result);
            if (report != null)
            {
                result.DailyJournalEmail = report.IsEnabled;
                // An enabled report shows its own frequency; a disabled report shows the default
                // frequency, so the UI always has a value to show.
                result.EmailProtectionReportFrequency = (!report.IsEnabled ? defaultProtectionReportFrequency : report.Frequency).ToEmailSecurityRecipientProtectionReportFrequencyEnumUi();
            }
            else
            {
                result.DailyJournalEmail = false;
                result.EmailProtectionReportFrequency = defaultProtectionReportFrequency.ToEmailSecurityRecipientProtectionReportFrequencyEnumUi();
            }
        }

        sw.Reset();

        return result;
    }

    
    /// <summary>
    /// Saves the mailbox features first, then the per-account settings in order. These are the
    /// shared-mailbox copy flags, signature, disclaimer, reply signature and local signature
    /// blocking. Email security and daily journal follow when the package has the EmailSecurity
    /// group. A disclaimer failure is held until the end so the later saves still run, and it is
    /// rethrown only if nothing else threw first.
    /// </summary>
    public async Task SaveMailboxFeatures(
        int orgItemId, int packageId, int accountId, string mailboxName, ExchangeOnlineMailBoxFeaturesUi model)
    {
        // Loaded before the save so that its account type can decide whether the
        // shared-mailbox-only settings below apply.
        var account = await _proxyProvider.ExchangeOnline.GetAccountByIdAsync(orgItemId, accountId);

        var features = model.ToExchangeOnlineMailoboxFeatures();

        await _proxyProvider.ExchangeOnline.SaveMailboxFeaturesAsync(orgItemId, mailboxName, features, accountId);

        // The sent-item copy flags apply only to shared mailboxes; for other types the model's
        // values are ignored.
        if (account.AccountType == HostedExchangeAccountType.SharedMailbox)
        {
            await _proxyProvider.ExchangeOnline.SetMailboxMessageCopyForSendOnBehalfEnabledAsync(
                orgItemId, mailboxName, model.MessageCopyForSendOnBehalfEnabled);

            await _proxyProvider.ExchangeOnline.SetMailboxMessageCopyForSentAsEnabledAsync(
                orgItemId, mailboxName, model.MessageCopyForSentAsEnabled);
        }

        // When no signature id is selected, null is passed to clear the account's default
        // signature.
        if (model.EmailSignatureId.HasValue)
        {
            await _proxyProvider.ExchangeOnline.SetMailboxSignatureAsync(accountId: accountId, emailSignatureId: model.EmailSignatureId.Value, itemId: orgItemId);
        }
        else
        {
            await _proxyProvider.ExchangeServer.SetExchangeAccountDefaultSignatureAsync(accountId, null, orgItemId);
        }

        // SetDisclaimer returns its exception instead of throwing, which lets the remaining saves
        // go ahead.
        Exception disclaimerError = await SetDisclaimer(orgItemId, accountId, model.DisclaimerId);

        await _proxyProvider.ExchangeServer.SetExchangeAccountReplySignatureAsync(accountId, model.EmailReplySignatureId, orgItemId);
        await _proxyProvider.ExchangeServer.SetSignatureBlockLocalAsync(orgItemId, accountId, model.BlockLocalSignatures);

        var package = await _packageContextService.GetCachedPackageContext(packageId);
        // When IsError flags the email security result, an API exception is thrown. That throw
        // skips the journal settings and drops the held disclaimer error.
        if (package.Groups.ContainsKey("EmailSecurity"))
        {
            //save email security (return value)
            int emailResult = await _proxyProvider.ExchangeOnline.SetEmailSecurityAsync(orgItemId, mailboxName, model.EmailSecurity, false);
            if (ApiExceptionHelper.IsError(emailResult))
            {
                throw ApiExceptionHelper.CreateApiException(emailResult);
            }

            bool isDailyJournalEmailEnabled = await _proxyProvider.Servers.IsDailyJournalEmailsSettingsEnabledAsync(packageId);
            if (isDailyJournalEmailEnabled)
            {
                // The current journal state is read first so that disable is sent only when the
                // journal is on now. Enable is sent whenever it is selected, together with the
                // chosen frequency.
                bool dailyJournalEmailEnabled = await _proxyProvider.ExchangeServer.IsDailyJournalEmailEnabledAsync(orgItemId, accountId, true);
                // A missing frequency becomes the UI enum's default value before it is mapped to
                // the provider enum.
                EmailSecurityRecipientProtectionReportFrequencyEnum frequency = WebMapper.ToEmailSecurityRecipientProtectionReportFrequencyEnum(model.EmailProtectionReportFrequency.GetValueOrDefault());

                // Stays 0 when no journal call is needed, and 0 is not treated as an error below.
                int dailyJournalEmailResult = 0;
                if (model.DailyJournalEmail)
                {
                    dailyJournalEmailResult = await _proxyProvider.ExchangeOnline.EnableDailyJournalEmailAsync(
                        orgItemId,
                        mailboxName,
                        frequency);
                }
                else
                {
                    if (dailyJournalEmailEnabled)
                    {
                        dailyJournalEmailResult = await _proxyProvider.ExchangeOnline.DisableDailyJournalEmailAsync(
                            orgItemId,
                            mailboxName);
                    }
                }

                if (ApiExceptionHelper.IsError(dailyJournalEmailResult)) //Unauthorized or other
                {
                    // The unauthorized code gets a localized warning message; every other error
                    // code goes through the generic mapping.
                    if (dailyJournalEmailResult == -4007) //Unauthorized
                    {
                        throw new ApiException(
                            LocalizationHelper.Localize<EOMailboxService>(this,
                                "Warning.EO_MAILBOX_FEATURES_DAILY_JOURNAL_UNAUTHORIZED"));
                    }

                    throw ApiExceptionHelper.CreateApiException(dailyJournalEmailResult);
                }
            }
        }

        if (disclaimerError != null)
        {
            // ExceptionDispatchInfo rethrows the held disclaimer exception with its original stack
            // trace.
            ExceptionDispatchInfo.Capture(disclaimerError).Throw();
        }
    }

    /// <summary>
    /// Compares the requested disclaimer with the current one. A positive id that differs from the
    /// current one is added, while null, zero or negative removes the current disclaimer if one is
    /// set. Example: current 5 and requested 7 adds 7; current 5 and requested null removes 5;
    /// current 0 and requested 0 does nothing. Any exception is returned instead of thrown.
    /// </summary>
    private async Task<Exception> SetDisclaimer(int orgItemId, int accountId, int? disclaimerId)
    {
        try
        {
            int currentDisclaimerId = await _proxyProvider.ExchangeServer.GetExchangeAccountDisclaimerIdAsync(orgItemId, accountId);

            if (disclaimerId is > 0)
            {
                if (disclaimerId.Value != currentDisclaimerId)
                {
                    await _proxyProvider.ExchangeOnline.AddDisclaimerMemberAsync(orgItemId, accountId, disclaimerId.Value);
                }
            }
            else
            {
                if (currentDisclaimerId > 0)
                {
                    await _proxyProvider.ExchangeOnline.RemoveDisclaimerMemberAsync(orgItemId, accountId, currentDisclaimerId);
                }
            }

            return null;
        }
        catch (Exception exception)
        {
            return exception;
        }
    }

    /// <summary>
    /// Gathers selectable recipients for each flag set in options, in this order: mailboxes,
    /// security groups, mail-enabled public folders, distribution lists, contacts and guest users.
    /// Each source is read in one call with int.MaxValue as the page size, so whole collections are
    /// loaded. The Id meaning differs by source, such as account name, recipient GUID, contact id
    /// or guest object id.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetAccounts(int orgItemId, ExchangeOnlineAccountOptions options)
    {
        var resultItems = new List<ExchangeOnlineAccountUi>();
        if (options.HasFlag(ExchangeOnlineAccountOptions.Mailboxes))
        {
            var accounts = await _proxyProvider.ExchangeOnline.GetExchangeOnlineAccountsAsync(orgItemId, string.Empty);
            // A mailbox without an Azure object id falls back to its account name as Id.
            resultItems.AddRange(accounts.Select(x => new ExchangeOnlineAccountUi
            {
                Id = string.IsNullOrEmpty(x.AzureObjectId) ? x.AccountName : x.AzureObjectId,
                PrimaryEmailAddress = x.PrimaryEmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupTypeUi.Mailbox,
                AccountId = x.AccountId
            }));
        }

        if (options.HasFlag(ExchangeOnlineAccountOptions.SecurityGroups) ||
            options.HasFlag(ExchangeOnlineAccountOptions.DefaultSecurityGroups))
        {
            // Both security group kinds come from one listing. Whichever kind is not requested is
            // then removed by account type.
            var dlGroups = (await _proxyProvider.Organizations.GetOrganizationSecurityGroupsPagedAsync(
                orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue, 0)).PageItems;

            if (!options.HasFlag(ExchangeOnlineAccountOptions.SecurityGroups))
            {
                dlGroups = dlGroups.Where(x => x.AccountType != HostedExchangeAccountType.SecurityGroup).ToArray();
            }

            if (!options.HasFlag(ExchangeOnlineAccountOptions.DefaultSecurityGroups))
            {
                dlGroups = dlGroups.Where(x => x.AccountType != HostedExchangeAccountType.DefaultSecurityGroup).ToArray();
            }

            resultItems.AddRange(dlGroups.Select(x => new ExchangeOnlineAccountUi
            {
                Id = x.AccountName,
                PrimaryEmailAddress = x.PrimaryEmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupTypeUi.SecurityGroup
            }));
        }

        if (options.HasFlag(ExchangeOnlineAccountOptions.PublicFolders))
        {
            var publicFolders = await _proxyProvider.ExchangeOnline.GetExchangeOnlinePublicFoldersAsync(
                orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue);
            var mailEnabledFolders =
                publicFolders.Items.Where(o => o.MailEnabled).ToArray();
            // Public folders carry no primary address here, so "-" is shown in its place, and the
            // recipient GUID serves as Id.
            resultItems.AddRange(mailEnabledFolders.Select(x => new ExchangeOnlineAccountUi
            {
                Id = x.MailRecipientGuid,
                PrimaryEmailAddress = "-",
                DisplayName = x.Name,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupTypeUi.PublicFolder
            }));
        }

        if (options.HasFlag(ExchangeOnlineAccountOptions.DistributionLists))
        {
            var dlGroups = await _proxyProvider.ExchangeOnline.GetExchangeOnlineDistributionGroupsAsync(
                orgItemId, string.Empty, string.Empty, string.Empty, 0,
                int.MaxValue);

            var dataItems = dlGroups.Items.ToArray();
            
            resultItems.AddRange(dataItems.Select(x => new ExchangeOnlineAccountUi
            {
                Id = x.Name,
                PrimaryEmailAddress = x.EmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupTypeUi.DistributionList
            }));
        }

        if (options.HasFlag(ExchangeOnlineAccountOptions.Contacts))
        {
            var mailContacts = await _proxyProvider.ExchangeOnline.GetMailContactsPagedAsync(
                orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue);

            var mailContactsArray = mailContacts.Items.ToArray();
            // Sets MailContact on the provider items, while the UI rows built from them use
            // Contact as their group type.
            foreach (var contact in mailContactsArray)
                contact.SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.MailContact;

            resultItems.AddRange(mailContactsArray.Select(x => new ExchangeOnlineAccountUi
            {
                Id = x.Id,
                PrimaryEmailAddress = x.PrimaryEmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupTypeUi.Contact
            }));
        }

        if (options.HasFlag(ExchangeOnlineAccountOptions.GuestUsers))
        {
            var guestUsers = (await _proxyProvider.MicrosoftOnline.GetGuestUsersPagedAsync(
                    orgItemId, NoLoginFilter.Any, string.Empty, string.Empty, string.Empty, 0,
                    int.MaxValue))
                .GuestUsersPage;

            resultItems.AddRange(guestUsers.Select(x => new ExchangeOnlineAccountUi
            {
                Id = x.ObjectId.ToString(),
                PrimaryEmailAddress = x.EmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupTypeUi.Guest
            }));
        }

        return resultItems.ToArray();
    }

    private static ExchangeOnlineAccountUi FindMailboxByIdentity(ExchangeOnlineAccountUi[] mailboxes, string identity)
    {
        // Case-insensitive match; an empty identity on either side never matches.
        return Array.Find(mailboxes,
            m => !string.IsNullOrEmpty(m.Identity) && !string.IsNullOrEmpty(identity) &&
                 identity.Equals(m.Identity, StringComparison.InvariantCultureIgnoreCase));
    }

    private static ExchangeOnlineAccountUi FindMailboxByDisplayName(ExchangeOnlineAccountUi[] mailboxes, string user)
    {
        return Array.Find(mailboxes,
            m => !string.IsNullOrEmpty(m.DisplayName) && !string.IsNullOrEmpty(user) &&
                 user.Equals(m.DisplayName, StringComparison.InvariantCultureIgnoreCase));
    }

    private static ExchangeOnlineAccountUi FindMailboxByEmailAddress(
        ExchangeOnlineAccountUi[] mailboxes, string emailAddress)
    {
        // Case-insensitive match on primary address; a null or empty address finds nothing.
        return Array.Find(mailboxes,
            m => !string.IsNullOrEmpty(m.PrimaryEmailAddress) &&
                 m.PrimaryEmailAddress.Equals(emailAddress, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Keeps only send-on-behalf entries whose identity matches a given mailbox, and reports each
    /// one by that mailbox's primary address.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxSendOfBehalfUsers(
        int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes)
    {
        var sendAsUsers = await _proxyProvider.ExchangeOnline.GetMailboxSendOnBehalfUsersAsync(itemId, mailboxName);
        return sendAsUsers
            .Select(item => new
            {
                item,
                mailbox = FindMailboxByIdentity(mailboxes, item.MailboxIdentity)
            }
            )
            .Where(t => t.mailbox != null)
            .Select(
                t => new ExchangeOnlineAccountUi()
                {
                    Id = t.mailbox.PrimaryEmailAddress,
                    DisplayName = t.mailbox.DisplayName,
                    PrimaryEmailAddress = t.mailbox.PrimaryEmailAddress,
                }
                )
            .ToArray();
    }

    public async Task<ExchangeOnlineAccountUi[]> GetMailboxSendAsUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes)
    {
        var sendAsUsers = await _proxyProvider.ExchangeOnline.GetMailboxSendAsUsersAsync(itemId, mailboxName);
        var resultItems = new List<ExchangeOnlineAccountUi>();

        foreach (var item in sendAsUsers)
        {
            // The self trustee and trustees whose address matches none of the given mailboxes are
            // skipped; Id keeps the trustee string as returned.
            if (item.Trustee == NtAuthoritySelf)
                continue;

            var mailbox = FindMailboxByEmailAddress(mailboxes, item.Trustee);
            if (mailbox == null)
                continue;

            resultItems.Add(new ExchangeOnlineAccountUi
            {
                Id = item.Trustee,
                DisplayName = mailbox.DisplayName,
                PrimaryEmailAddress = mailbox.PrimaryEmailAddress
            });
        }

        return resultItems.ToArray();
    }

    public async Task<ExchangeOnlineAccountUi[]> GetMailboxFullAccessUsers(int itemId, string mailboxName, ExchangeOnlineAccountUi[] mailboxes)
    {
        var fullAccessUsers = await _proxyProvider.ExchangeOnline.GetMailboxFullAccessUsersAsync(itemId, mailboxName);
        var resultItems = new List<ExchangeOnlineAccountUi>();

        foreach (var item in fullAccessUsers)
        {
            // Full-access users are matched by primary address, and users outside the given
            // mailbox list are dropped.
            var mailbox = FindMailboxByEmailAddress(mailboxes, item.User);
            if (mailbox == null)
                continue;

            resultItems.Add(new ExchangeOnlineAccountUi
            {
                Id = mailbox.PrimaryEmailAddress,
                DisplayName = mailbox.DisplayName,
                PrimaryEmailAddress = mailbox.PrimaryEmailAddress
            });
        }

        return resultItems.ToArray();
    }

    /// <summary>
    /// Calendar permissions name users by display name, so they go through GetFolderAccessUsers
    /// instead of address matching.
    /// </summary>
    public async Task<ExchangeOnlineAccountUi[]> GetMailboxCalendarAccessUsers(int itemId, string mailboxName,
        ExchangeOnlineAccountUi[] mailboxes)
    {
        var calendarAccessUsers = await _proxyProvider.ExchangeOnline.GetMailboxCalendarAccessUsersAsync(itemId, mailboxName);
        return GetFolderAccessUsers(calendarAccessUsers, mailboxes);
    }

    public async Task<ExchangeOnlineAccountUi[]> GetMailboxContactsAccessUsers(int itemId, string mailboxName,
        ExchangeOnlineAccountUi[] mailboxes)
    {
        var calendarAccessUsers = await _proxyProvider.ExchangeOnline.GetMailboxContactsAccessUsersAsync(itemId, mailboxName);
        return GetFolderAccessUsers(calendarAccessUsers, mailboxes);
    }

    /// <summary>
    /// Case-insensitive parse; unknown or null rights map to None.
    /// </summary>
    private static PublicFolderPermissionType ParseFolderPermission(string accessRights)
    {
        return Enum.TryParse(accessRights, true, out PublicFolderPermissionType permission)
            ? permission
            : PublicFolderPermissionType.None;
    }

    /// <summary>
    /// First drops entries whose user matches no mailbox display name, using an ordinal
    /// case-insensitive comparison. Each remaining entry then maps to the first mailbox with that
    /// display name, so two mailboxes that share a name both resolve to the first one.
    /// </summary>
    private ExchangeOnlineAccountUi[] GetFolderAccessUsers(ExchangeOnlineMailboxFolderAccessItem[] items,
        ExchangeOnlineAccountUi[] mailboxes)
    {
        var resultItems = new List<ExchangeOnlineAccountUi>();
        //remove info about deleted mailboxes
        items = items.Where(item => Array.Exists(mailboxes, mailbox =>
                !string.IsNullOrEmpty(mailbox.DisplayName) &&
                mailbox.DisplayName.Equals(item.User, StringComparison.OrdinalIgnoreCase)))
            .ToArray();

        foreach (var item in items)
        {
            var mailbox = FindMailboxByDisplayName(mailboxes, item.User);
            if (mailbox == null)
                continue;

            resultItems.Add(new ExchangeOnlineAccountUi
            {
                Id = mailbox.PrimaryEmailAddress,
                DisplayName = mailbox.DisplayName,
                PrimaryEmailAddress = mailbox.PrimaryEmailAddress,
                PublicFolderPermission = ParseFolderPermission(item.AccessRights)
            });
        }

        return resultItems.ToArray();
    }

    /// <summary>
    /// Maps one delegation snapshot to the UI. Send-as, send-on-behalf and full-access entries are
    /// keyed by address and drop the self trustee. Their display name comes from the mailbox with
    /// exactly that primary address, or the raw value if none has it. Calendar and contacts entries
    /// are keyed by display name, so their address stays null when no mailbox has that name.
    /// </summary>
    public async Task<ExchangeOnlineMailboxDelegationUi> GetMailboxDelegation(int orgItemId, string mailboxName)
    {
        var result = await _proxyProvider.ExchangeOnline.GetMailboxDelegationAsync(orgItemId, mailboxName);

        return new ExchangeOnlineMailboxDelegationUi
        {
            Mailboxes = result.Mailboxes.ToArray(duplicate => duplicate.ToExchangeOnlineAccountUi()),

            SendAsUsers = result.SendAsUsers
                .Where(x => x.Trustee != NtAuthoritySelf)
                .Select(x => new ExchangeOnlineAccountUi
                {
                    Id = x.Trustee,
                    DisplayName = result.Mailboxes.FirstOrDefault(z => z.PrimaryEmailAddress == x.Trustee)
                                      ?.DisplayName ?? x.Trustee,
                    PrimaryEmailAddress = x.Trustee
                })
                .ToArray(),

            SendOnBehalfUsers = result.SendOnBehalfUsers
                .Where(x => x.User != NtAuthoritySelf)
                .Select(x => new ExchangeOnlineAccountUi
                {
                    Id = x.User,
                    DisplayName = result.Mailboxes.FirstOrDefault(z => z.PrimaryEmailAddress == x.User)
                                      ?.DisplayName ?? x.User,
                    PrimaryEmailAddress = x.User
                })
                .ToArray(),

            FullAccessUsers = result.FullAccessUsers
                .Where(x => x.User != NtAuthoritySelf)
                .Select(x => new ExchangeOnlineAccountUi
                {
                    Id = x.User,
                    DisplayName = result.Mailboxes.FirstOrDefault(z => z.PrimaryEmailAddress == x.User)
                                      ?.DisplayName ?? x.User,
                    PrimaryEmailAddress = x.User
                })
                .ToArray(),

            CalendarAccessUsers = result.CalendarAccessUsers
                .Select(x => new ExchangeOnlineAccountUi
                {
                    Id = x.User,
                    DisplayName = result.Mailboxes.FirstOrDefault(z => z.DisplayName == x.User)
                                      ?.DisplayName ?? x.User,
                    PrimaryEmailAddress = result.Mailboxes.FirstOrDefault(z => z.DisplayName == x.User)
                        ?.PrimaryEmailAddress,
                    PublicFolderPermission = ParseFolderPermission(x.AccessRights)
                })
                .ToArray(),

            ContactsAccessUsers = result.ContactsAccessUsers
                .Select(x => new ExchangeOnlineAccountUi
                {
                    Id = x.User,
                    DisplayName = result.Mailboxes.FirstOrDefault(z => z.DisplayName == x.User)
                                      ?.DisplayName ?? x.User,
                    PrimaryEmailAddress = result.Mailboxes.FirstOrDefault(z => z.DisplayName == x.User)
                        ?.PrimaryEmailAddress,
                    PublicFolderPermission = ParseFolderPermission(x.AccessRights)
                })
                .ToArray(),
            Warnings = result.Warnings?.ToArray()
        };
    }

    /// <summary>
    /// Reads the current delegation and sends a diff: for each permission the plain list holds
    /// entries to remove and the New list holds entries to add. Send-on-behalf is handled
    /// differently: every current user is removed and every selected user is added, replacing the
    /// list as a whole.
    /// </summary>
    public async Task SaveMailboxDelegation(int orgItemId, string mailboxName,
        ExchangeOnlineMailboxDelegationUi model)
    {
        // Fetched at save time, so the diff is computed against the provider's current delegation.
        var delegationBefore = await _proxyProvider.ExchangeOnline.GetMailboxDelegationAsync(orgItemId, mailboxName);

        var delegationUpdates = new ExchangeOnlineMailboxDelegationUpdate
        {
            FullAccessUsers = GetFullAccessUsersForDelete(model, delegationBefore),
            NewFullAccessUsers = GetFullAccessUsersForAdd(model, delegationBefore),
            SendAsUsers = GetSendAsUsersForDelete(model, delegationBefore),
            NewSendAsUsers = GetSendAsUsersForAdd(model, delegationBefore),
            SendOnBehalfUsers = GetSendOnBehalfUsersForDelete(delegationBefore),
            NewSendOnBehalfUsers = GetSendOnBehalfUsersForAdd(model),
            CalendarAccessUsers = GetCalendarAccessUsersForDelete(model, delegationBefore),
            NewCalendarAccessUsers = GetCalendarAccessUsersForAdd(model, delegationBefore),
            ContactsAccessUsers = GetContactsAccessUsersForDelete(model, delegationBefore),
            NewContactsAccessUsers = GetContactsAccessUsersForAdd(model, delegationBefore),
        };

        await _proxyProvider.ExchangeOnline.SaveMailboxDelegationAsync(orgItemId, mailboxName, delegationUpdates);
    }

    public async Task UpdateOrganizationDisclaimerSettings(
        int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer)
    {
        await _proxyProvider.ExchangeOnline.UpdateOrganizationEmailDisclaimerSettingsAsync(
            orgItemId,
            settings.ToExchangeDisclaimerSettings(),
            updateAccountsWithoutDisclaimer);
    }

    /// <summary>
    /// Loads every mailbox of all four types in one unpaged call, with error logging on, email
    /// security population off and the simple variant selected.
    /// </summary>
    public async Task<EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId)
    {
        var tableItems = await _proxyProvider.ExchangeOnline.GetExchangeOnlineMailboxesAsync(
            orgItemId,
            GetAccountTypes(),
            string.Empty,
            string.Empty,
            string.Empty,
            0,
            int.MaxValue,
            true,
            false,
            true);

        return tableItems.Items.ToArray(tableItem => tableItem.ToEOMailboxRow());
    }

    /// <summary>
    /// Syncs a disclaimer's members to the selected account ids. Removal only affects holders that
    /// are among the Exchange Online mailboxes, while additions are not filtered. Example: holders
    /// {1,2,9}, mailboxes {1,2,3}, selected {2,3}: 1 is removed, 9 is kept and 3 is added.
    /// </summary>
    public async Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model)
    {
        // A null selection becomes empty, which removes every mailbox holder and adds nobody.
        model.AccountIds ??= [];

        int[] accountsWithDisclaimer =
            await _proxyProvider.Organizations.GetOrganizationAccountsByDisclaimerIdAsync(model.OrgItemId,
                model.DisclaimerId);

        EOMailboxRow[] mailboxes = await GetExchangeOnlineMailboxes(model.OrgItemId);

        // ids is a lazy projection, enumerated again for each Contains check in the removal query.
        IEnumerable<int> ids = mailboxes.Select(m => m.AccountId);

        // remove disclaimer id for every mailbox user that is no longer selected
        var toRemove = accountsWithDisclaimer.Where(a => ids.Contains(a))
            .Except(model.AccountIds);
        // One provider call per account, so a failure partway leaves the earlier removals done and
        // skips all additions.
        foreach (int accountId in toRemove)
        {
            await _proxyProvider.ExchangeOnline.RemoveDisclaimerMemberAsync(model.OrgItemId, accountId, model.DisclaimerId);
        }

        // add disclaimer id for every new selected user
        var toAdd = model.AccountIds.Except(accountsWithDisclaimer);
        foreach (int accountId in toAdd)
        {
            await _proxyProvider.ExchangeOnline.AddDisclaimerMemberAsync(model.OrgItemId, accountId, model.DisclaimerId);
        }
    }

    /// <summary>
    /// Non-positive account ids skip the licence call entirely.
    /// </summary>
    private async Task<MailboxArchiveLicense> GetArchiveLicense(int orgItemId, int accountId)
    {
        if (accountId <= 0)
        {
            return MailboxArchiveLicense.Unknown;
        }

        try
        {
            var licenses = await _proxyProvider.MicrosoftOnline.GetUserO365LicensesAsync(
                orgItemId,
                accountId,
                false,
                false);

            return MailboxArchiveLicensing.Evaluate(licenses);
        }
        catch (Exception)
        {
            return MailboxArchiveLicense.Unknown;
        }
    }

    /// <summary>
    /// A selected contacts-folder entry is added when no current entry has both the same user, by
    /// display name, and the same rights. A rights change therefore shows up as an add here and a
    /// delete in the matching delete method. Added entries name the user by primary address.
    /// </summary>
    private static List<ExchangeOnlineMailboxFolderAccessItem> GetContactsAccessUsersForAdd(
        ExchangeOnlineMailboxDelegationUi model,
        ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return (model.ContactsAccessUsers ?? [])
            .Where(afterItem =>
                delegationBefore.ContactsAccessUsers.TrueForAll(beforeItem =>
                    !beforeItem.User.EqualsCI(afterItem.DisplayName) ||
                    !beforeItem.AccessRights.EqualsCI(afterItem.PublicFolderPermission.ToString())))
            .Select(item => new ExchangeOnlineMailboxFolderAccessItem
            {
                User = item.PrimaryEmailAddress,
                AccessRights = item.PublicFolderPermission.ToString()
            }).ToList();
    }

    /// <summary>
    /// A current entry is removed when no selected entry matches both its display name and its
    /// rights. The user is named by the primary address of the mailbox whose display name matches
    /// exactly, or null when there is none. No AccessRights are set on removals.
    /// </summary>
    private static List<ExchangeOnlineMailboxFolderAccessItem> GetContactsAccessUsersForDelete(
        ExchangeOnlineMailboxDelegationUi model,
        ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return delegationBefore.ContactsAccessUsers
            .Where(beforeItem =>
                (model.ContactsAccessUsers ?? []).ToList().TrueForAll(
                    afterItem =>
                        !afterItem.DisplayName.EqualsCI(beforeItem.User) ||
                        !afterItem.PublicFolderPermission.ToString().EqualsCI(beforeItem.AccessRights)))
            .Select(beforeItem => new ExchangeOnlineMailboxFolderAccessItem
            {
                User = delegationBefore.Mailboxes
                    .Find(mailbox => mailbox.DisplayName == beforeItem.User)
                    ?.PrimaryEmailAddress
            }).ToList();
    }

    /// <summary>
    /// Same rule as the contacts version, applied to calendar permissions. Example: user A has
    /// Reviewer before and Editor after, so A with Editor is added and A with Reviewer is deleted;
    /// if A stays Reviewer, neither list gets an entry.
    /// </summary>
    private static List<ExchangeOnlineMailboxFolderAccessItem> GetCalendarAccessUsersForAdd(
        ExchangeOnlineMailboxDelegationUi model,
        ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return (model.CalendarAccessUsers ?? [])
            .Where(afterItem =>
                delegationBefore.CalendarAccessUsers.TrueForAll(beforeItem =>
                    !beforeItem.User.EqualsCI(afterItem.DisplayName) ||
                    !beforeItem.AccessRights.EqualsCI(afterItem.PublicFolderPermission.ToString())))
            .Select(item => new ExchangeOnlineMailboxFolderAccessItem
            {
                User = item.PrimaryEmailAddress,
                AccessRights = item.PublicFolderPermission.ToString()
            }).ToList();
    }

    /// <summary>
    /// Counterpart of GetCalendarAccessUsersForAdd for removals, using the same
    /// display-name-to-address lookup as the contacts version.
    /// </summary>
    private static List<ExchangeOnlineMailboxFolderAccessItem> GetCalendarAccessUsersForDelete(
        ExchangeOnlineMailboxDelegationUi model, ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return delegationBefore.CalendarAccessUsers
            .Where(beforeItem =>
                (model.CalendarAccessUsers ?? []).ToList().TrueForAll(
                    afterItem => !afterItem.DisplayName.EqualsCI(beforeItem.User) ||
                                 !afterItem.PublicFolderPermission.ToString().EqualsCI(beforeItem.AccessRights)))
            .Select(beforeItem => new ExchangeOnlineMailboxFolderAccessItem
            {
                User = delegationBefore.Mailboxes
                    .Find(mailbox => mailbox.DisplayName == beforeItem.User)
                    ?.PrimaryEmailAddress
            }).ToList();
    }

    /// <summary>
    /// Adds every selected send-on-behalf user by Id, without comparing against the current list.
    /// </summary>
    private static List<ExchangeOnlineMailboxSendOnBehalfItem> GetSendOnBehalfUsersForAdd(
        ExchangeOnlineMailboxDelegationUi model)
    {
        return (model.SendOnBehalfUsers ?? [])
            .Select(item => new ExchangeOnlineMailboxSendOnBehalfItem
            {
                User = item.Id
            }).ToList();
    }

    /// <summary>
    /// Removes every current send-on-behalf user; together with the add list, the save replaces the
    /// whole set.
    /// </summary>
    private static List<ExchangeOnlineMailboxSendOnBehalfItem> GetSendOnBehalfUsersForDelete(
        ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return delegationBefore.SendOnBehalfUsers
            .Select(beforeItem => new ExchangeOnlineMailboxSendOnBehalfItem
            {
                User = beforeItem.User
            }).ToList();
    }

    /// <summary>
    /// Adds each selected send-as user whose Id matches no current trustee, compared
    /// case-insensitively.
    /// </summary>
    private static List<ExchangeOnlineMailboxSendAsItem> GetSendAsUsersForAdd(
        ExchangeOnlineMailboxDelegationUi model,
        ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return (model.SendAsUsers ?? [])
            .Where(afterItem =>
                delegationBefore.SendAsUsers.TrueForAll(beforeItem =>
                    !beforeItem.Trustee.EqualsCI(afterItem.Id)))
            .Select(item => new ExchangeOnlineMailboxSendAsItem()
            {
                Trustee = item.Id
            }).ToList();
    }

    /// <summary>
    /// Removes current trustees that match no selected user's primary address. Adds compare by Id
    /// and removals by PrimaryEmailAddress, which agree for rows built by GetMailboxDelegation,
    /// where both hold the trustee.
    /// </summary>
    private static List<ExchangeOnlineMailboxSendAsItem> GetSendAsUsersForDelete(
        ExchangeOnlineMailboxDelegationUi model, ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return delegationBefore.SendAsUsers
            .Where(beforeItem =>
                (model.SendAsUsers ?? []).ToList()
                .TrueForAll(afterItem => !afterItem.PrimaryEmailAddress.EqualsCI(beforeItem.Trustee)))
            .Select(beforeItem => new ExchangeOnlineMailboxSendAsItem
            {
                Trustee = beforeItem.Trustee
            }).ToList();
    }

    /// <summary>
    /// Same shape as the send-as add, keyed on User: selected Ids not already present are added.
    /// </summary>
    private static List<ExchangeOnlineMailboxFullAccessItem> GetFullAccessUsersForAdd(
        ExchangeOnlineMailboxDelegationUi model,
        ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return (model.FullAccessUsers ?? [])
            .Where(afterItem =>
                delegationBefore.FullAccessUsers.TrueForAll(beforeItem =>
                    !beforeItem.User.EqualsCI(afterItem.Id)))
            .Select(item => new ExchangeOnlineMailboxFullAccessItem()
            {
                User = item.Id
            }).ToList();
    }

    /// <summary>
    /// Removes each current full-access user that matches no selected user's primary address,
    /// case-insensitively.
    /// </summary>
    private static List<ExchangeOnlineMailboxFullAccessItem> GetFullAccessUsersForDelete(
        ExchangeOnlineMailboxDelegationUi model, ExchangeOnlineMailboxDelegation delegationBefore)
    {
        return delegationBefore.FullAccessUsers
            .Where(beforeItem =>
                (model.FullAccessUsers ?? []).ToList()
                .TrueForAll(afterItem => !afterItem.PrimaryEmailAddress.EqualsCI(beforeItem.User)))
            .Select(beforeItem => new ExchangeOnlineMailboxFullAccessItem
            {
                User = beforeItem.User
            }).ToList();
    }

    /// <summary>
    /// Appends one entry such as "RestCall: X 1,234ms", formatted with the current culture, and
    /// restarts the timer. Each entry therefore covers only the time since the previous entry.
    /// </summary>
    private void AddStopwatchLog(Stopwatch sw, string restCall, ExchangeOnlineMailBoxFeaturesUi features)
    {
        features.StopwatchLog += $"RestCall: {restCall} {sw.ElapsedMilliseconds:N0}ms \n";
        sw.Restart();
    }
}
