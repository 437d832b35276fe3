/*
 * Handles the web portal's Exchange mailbox operations. It reads quotas and groups from the cached
 * package context, calls the Exchange Server, Exchange Online, Organizations and Servers endpoints
 * through the proxy provider, and maps the results into UI DTOs. Reading mailbox settings first
 * sets visibility options from the package and user role, then runs independent lookups in
 * parallel and merges them. Saving settings writes them back in a fixed order and finishes with
 * email security. Disclaimers are stored on the Exchange Server side and, when the exchangeOnline
 * flag is set, mirrored to Exchange Online. Mailbox type changes are checked against organization
 * quotas before any account is touched.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Core.WebPortal.Server.Common;


namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

/// <summary>
/// A scoped service whose only state is the four injected collaborators, so one instance can serve
/// any number of calls within a request scope.
/// </summary>
public class ExchangeMailboxService
(
    PackageContextService packageContextService,
    IProxyProvider proxyProvider,
    AuthorizedUserProvider authorizedUserProvider,
    PeerRoleService peerRoleService
) : IScopedService
{
    private readonly PackageContextService _packageContextService = packageContextService;
    private readonly IProxyProvider _proxyProvider = proxyProvider;
    private readonly PeerRoleService _peerRoleService = peerRoleService;
    private readonly AuthorizedUserProvider _authorizedUserProvider = authorizedUserProvider;

    /// <summary>
    /// Builds the mailbox types the package may create. Mailbox is always included. The other types
    /// depend on quota entries, and a missing entry counts as not allowed.
    /// </summary>
    public async Task<ExchangeAccountType[]> GetExchangeMailboxTypes(int packageId)
    {
        var cntx = await _packageContextService.GetCachedPackageContext(packageId);

        var types = new System.Collections.Generic.List<ExchangeAccountType>
        {
            ExchangeAccountType.Mailbox
        };

        // Room and Equipment are added together, only when an IsConsumer quota exists with an
        // allocated value other than 1 and a resource mailbox quota exists with any value other
        // than 0. For example, IsConsumer 0 with ResourceMailboxes 5 yields Mailbox, Room,
        // Equipment. A package without the IsConsumer entry gets neither, whatever its resource
        // quota.
        if (cntx.Quotas.TryGetValue("Exchange2007.IsConsumer", out var exch2007IsConsumerQuota) && exch2007IsConsumerQuota.QuotaAllocatedValue != 1
            && cntx.Quotas.TryGetValue("Exchange2013.ResourceMailboxes", out var resourceMailboxesQuota) && resourceMailboxesQuota.QuotaAllocatedValue != 0)
        {
            types.Add(ExchangeAccountType.Room);
            types.Add(ExchangeAccountType.Equipment);
        }

        if (cntx.Quotas.TryGetValue("Exchange2013.SharedMailboxes", out var sharedMailboxesQuota) && sharedMailboxesQuota.QuotaAllocatedValue != 0)
        {
            types.Add(ExchangeAccountType.SharedMailbox);
        }

        return types.ToArray();
    }

    /// <summary>
    /// Moves every account on the source plan to the target plan and keeps each account's own
    /// archiving plan and archiving flag. Accounts are updated one at a time, so a failure partway
    /// leaves the earlier accounts already moved.
    /// </summary>
    public async Task RestampOrganizationMailboxes(int orgItemId, int sourcePLanId, int targetPlanId)
    {
        var accounts = await _proxyProvider.ExchangeServer.GetExchangeAccountByMailboxPlanIdAsync(orgItemId, sourcePLanId);

        foreach (var account in accounts)
            await _proxyProvider.ExchangeServer.SetExchangeMailboxPlanAsync(
                orgItemId, account.AccountId, targetPlanId, account.ArchivingMailboxPlanId, account.EnableArchiving);
    }

    public async Task<OrganizationStatisticsUi> GetExchangeServerStatisticsByOrganization(int orgItemId)
    {
        var orgStats = await _proxyProvider.ExchangeServer.GetOrganizationStatisticsByOrganizationAsync(orgItemId);
        return orgStats.ToOrganizationStatisticsUi();
    }

    public async Task<QuotaValueInfoUi> GetMailboxRulesQuota(int packageId)
    {
        var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
        // The lookup's boolean result is not checked. When the quota is absent, the out variable
        // holds its type's default value, and that value is what gets mapped.
        packageContext.Quotas.TryGetValue("Exchange2013.MailboxRulesCount", out var mailboxRulesQuota);

        return mailboxRulesQuota.ToQuotaValueInfoUi();
    }

    public async Task<ExchangeDisclaimerUi[]> GetDisclaimers(int orgItemId)
    {
        var disclaimers = await _proxyProvider.ExchangeServer.GetExchangeDisclaimersAsync(orgItemId);
        return disclaimers.ToArray<TalleRex.Providers.Base.HostedSolution.ExchangeDisclaimer, ExchangeDisclaimerUi>(x => x.ToExchangeDisclaimerUi());
    }

    public async Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer)
        => await _proxyProvider.ExchangeServer.UpdateOrganizationEmailDisclaimerSettingsAsync(orgItemId, settings.ToExchangeDisclaimerSettings(), updateAccountsWithoutDisclaimer);

    /// <summary>
    /// With exchangeOnline set, the Online copy is removed first. The stored Exchange Server record
    /// is deleted in every case, unless the Online removal throws and ends the call early.
    /// </summary>
    public async Task DeleteDisclaimer(int orgItemId, int disclaimerId, bool exchangeOnline)
    {
        if (exchangeOnline)
        {
            await _proxyProvider.ExchangeOnline.RemoveDisclaimerAsync(orgItemId, disclaimerId);
        }
        await _proxyProvider.ExchangeServer.DeleteExchangeDisclaimerAsync(orgItemId, disclaimerId);
    }

    public async Task<ExchangeDisclaimerUi> GetDisclaimer(int orgItemId, int disclaimerId)
    {

        var disclaimer = await _proxyProvider.ExchangeServer.GetExchangeDisclaimerAsync(orgItemId, disclaimerId);

        return disclaimer.ToExchangeDisclaimerUi();
    }

    /// <summary>
    /// The Exchange Server record is added first because it supplies the disclaimer ID used by the
    /// Online side. For Exchange Online, an ID of 0 or less is treated as a failed save and throws
    /// before Online is called. Without the flag, the stored disclaimer is then pushed to Exchange
    /// Server as well.
    /// </summary>
    public async Task CreateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline)
    {
        var disclaimerModel = model.ToExchangeDisclaimer();
        disclaimerModel.ExchangeDisclaimerId = await _proxyProvider.ExchangeServer.AddExchangeDisclaimerAsync(orgItemId, disclaimerModel);

        if (exchangeOnline)
        {
            if (disclaimerModel.ExchangeDisclaimerId <= 0)
            {
                throw new ApiException($"Disclaimer '{disclaimerModel.DisclaimerName}' could not be saved", null);
            }

            // If pushing to Exchange Online fails, the code tries to remove whatever Online
            // created and deletes the stored record. It then rethrows the original exception, so a
            // failed create leaves no stored disclaimer behind.
            try
            {
                await _proxyProvider.ExchangeOnline.SetDisclaimerAsync(orgItemId, disclaimerModel, true);
            }
            catch
            {
                // Errors here are swallowed, because the Online object may never have been
                // created. The bare throw below then reports the original failure, not a cleanup
                // error.
                try { await _proxyProvider.ExchangeOnline.RemoveDisclaimerAsync(orgItemId, disclaimerModel.ExchangeDisclaimerId); } catch { }
                await _proxyProvider.ExchangeServer.DeleteExchangeDisclaimerAsync(orgItemId, disclaimerModel.ExchangeDisclaimerId);
                throw;
            }
        }
        else
        {
            await _proxyProvider.ExchangeServer.AddExchangeServerDisclaimerAsync(orgItemId, disclaimerModel);
        }
    }

    /// <summary>
    /// Pushes the change to the target platform before updating the stored record. If the push
    /// throws, the stored disclaimer keeps its old values.
    /// </summary>
    public async Task UpdateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline)
    {
        var disclaimerModel = model.ToExchangeDisclaimer();

        if (exchangeOnline)
        {
            await _proxyProvider.ExchangeOnline.SetDisclaimerAsync(orgItemId, disclaimerModel, false);
        }
        else
        {
            await _proxyProvider.ExchangeServer.UpdateExchangeServerDisclaimerAsync(orgItemId, disclaimerModel);
        }
        await _proxyProvider.ExchangeServer.UpdateExchangeDisclaimerAsync(orgItemId, disclaimerModel);
    }

    /// <summary>
    /// Requests all four mailbox-like account types with empty filter strings, starting at 0 with
    /// int.MaxValue as the size, so a single page holds every account.
    /// </summary>
    public async Task<ExchangeAccountUi[]> GetExchangeMailboxes(int orgItemId)
    {
        var dataSet = await _proxyProvider.ExchangeServer.GetAccountsPagedAsync(orgItemId, GetAccountTypes(), string.Empty, string.Empty, string.Empty, 0, int.MaxValue, false, -1, false);
        return dataSet.PageItems.ToArray<TalleRex.Providers.Base.HostedSolution.ExchangeAccount, ExchangeAccountUi>(x => x.ToExchangeAccountUi());
    }

    /// <summary>
    /// Syncs disclaimer membership to the requested set. Removal only touches accounts that are in
    /// the mailbox list, while additions are not checked against it. For example, current holders
    /// {1,2,9}, where 9 is not a mailbox, and a request of {2,3} remove 1, add 3 and leave 9 alone.
    /// A null AccountIds becomes empty, which removes the disclaimer from every mailbox that has
    /// it.
    /// </summary>
    public async Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model)
    {
        model.AccountIds ??= [];

        var mailboxes = (await GetExchangeMailboxes(model.OrgItemId)).Select(m => m.AccountId);
        var accountsWithDisclaimer = await _proxyProvider.Organizations.GetOrganizationAccountsByDisclaimerIdAsync(model.OrgItemId, model.DisclaimerId);

        // Remove
        var accountsToRemove = accountsWithDisclaimer.Where(a => mailboxes.Contains(a)).Except(model.AccountIds);

        foreach (var accountId in accountsToRemove)
            await _proxyProvider.ExchangeServer.RemoveDisclaimerMemberAsync(model.OrgItemId, accountId, model.DisclaimerId);

        // Add
        var accountsToAdd = model.AccountIds.Except(accountsWithDisclaimer);

        foreach (var accountId in accountsToAdd)
            await _proxyProvider.ExchangeServer.AddDisclaimerMemberAsync(model.OrgItemId, accountId, model.DisclaimerId);
    }

    /// <summary>
    /// Produces a comma-joined list of the enum integer values for Mailbox, SharedMailbox, Room and
    /// Equipment, the type filter string GetAccountsPagedAsync receives. The invariant culture
    /// keeps the digits free of culture-specific formatting.
    /// </summary>
    private static string GetAccountTypes()
    {
        var accountTypes = new System.Collections.Generic.List<string>
        {
            ((int)ExchangeAccountType.Mailbox).ToString(CultureInfo.InvariantCulture),
            ((int)ExchangeAccountType.SharedMailbox).ToString(CultureInfo.InvariantCulture),
            ((int)ExchangeAccountType.Room).ToString(CultureInfo.InvariantCulture),
            ((int)ExchangeAccountType.Equipment).ToString(CultureInfo.InvariantCulture)
        };

        return string.Join(",", accountTypes);
    }

    public async Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId)
    {
        var account = await _proxyProvider.ExchangeServer.GetAccountAsync(orgItemId, accountId);
        return account.ToExchangeAccountUi();
    }

    public async Task<ExchangeMailboxSettingsUi> GetMailboxGeneralSettings(int orgItemId, int accountId, int packageId)
    {
        var mailboxUi = (await _proxyProvider.ExchangeServer.GetMailboxGeneralSettingsAsync(orgItemId, accountId)).ToExchangeMailboxSettingsUi();
        // Options must be filled before the tasks below start, because the security lookup reads
        // Options.SecurityGroupExists.
        await SetMailboxUiOptions(mailboxUi, packageId);

        // When the package has no EmailSecurity group, no call is made and the value is false.
        var securityTask = mailboxUi.Options.SecurityGroupExists
            ? _proxyProvider.ExchangeServer.IsEmailSecurityEnabledAsync(orgItemId, accountId)
            : Task.FromResult(false);
        var defaultFrequencyTask = GetDefaultProtectionReportFrequency(orgItemId, packageId);
        var protectionReportTask = _proxyProvider.ExchangeServer.GetRecipientProtectionReportAsync(orgItemId, accountId);
        var disclaimerTask = _proxyProvider.ExchangeServer.GetExchangeAccountDisclaimerIdAsync(orgItemId, accountId);
        var accountTask = GetExchangeAccount(orgItemId, accountId);
        var journalingRuleIdTask = _proxyProvider.ExchangeServer.GetExchangeAccountJournalingRuleIdAsync(orgItemId, accountId);
        var signatureTask = _proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(accountId, orgItemId);

        // The seven lookups run concurrently. The awaits that follow only unwrap tasks that have
        // already completed. A failure in any of them fails the whole call.
        await Task.WhenAll([
            securityTask,
            defaultFrequencyTask,
            protectionReportTask,
            disclaimerTask,
            accountTask,
            journalingRuleIdTask,
            signatureTask
        ]);

        mailboxUi.EmailSecurityEnabled = await securityTask;
        mailboxUi.DefaultProtectionReportFrequency = await defaultFrequencyTask;

        var protectionReport = await protectionReportTask;
        var mappedProtectionReport = protectionReport.ToEmailSecurityRecipientProtectionReportUi();
        // A null mapped report is replaced by an empty one so the lines below can always set
        // IsEnabled. The selected frequency falls back to the default only when no report came
        // back.
        mailboxUi.ProtectionReport = mappedProtectionReport ?? new EmailSecurityRecipientProtectionReportUi();
        mailboxUi.ProtectionReport.IsEnabled = mailboxUi.ProtectionReport.Frequency != EmailSecurityRecipientProtectionReportFrequencyEnumUi.Disabled;
        mailboxUi.ProtectionReportFrequency = mappedProtectionReport?.Frequency ?? mailboxUi.DefaultProtectionReportFrequency;

        mailboxUi.DisclaimerId = await disclaimerTask;

        var account = await accountTask;
        mailboxUi.AccountType = account.AccountType;
        mailboxUi.MailboxPlanId = account.MailboxPlanId;
        mailboxUi.EnableArchiving = account.EnableArchiving;
        mailboxUi.ArchivingMailboxPlanId = account.ArchivingMailboxPlanId;
        // The plan lookup needs the account's MailboxPlanId, so it runs after the parallel batch
        // instead of inside it.
        var plan = await GetMailboxPlanById(orgItemId, account.MailboxPlanId);
        mailboxUi.ArchiveSizeMB = plan.ArchiveSizeMB;
        mailboxUi.MailboxPlanArchivingEnabled = plan.EnableArchiving;

        mailboxUi.JournalingRuleId = await journalingRuleIdTask;
        // The rule is fetched only for a positive ID. If it comes back null, JournalingRuleScope
        // keeps whatever value the mapped settings already had.
        if (mailboxUi.JournalingRuleId > 0)
        {
            var rule = await _proxyProvider.ExchangeServer.GetExchangeAccountJournalingRuleAsync(orgItemId, accountId);
            if (rule != null)
            {
                mailboxUi.JournalingRuleScope = rule.Scope.ToJournalingRuleScopeUi();
            }
        }

        var signature = await signatureTask;
        if (signature != null)
        {
            mailboxUi.SignatureId = signature.SignatureId;
            mailboxUi.ReplySignatureId = signature.ReplySignatureId;
        }

        return mailboxUi;
    }

    /// <summary>
    /// The quota is checked for the whole batch before any change. Accounts are then converted one
    /// by one, and the first negative result throws its code, leaving the accounts before it
    /// already converted.
    /// </summary>
    public async Task SetMailboxTypeForMultipleUsers(int orgItemId, int[] accountIds, ExchangeAccountType accountType)
    {
        var checkQuota = await CheckMailboxTypesQuota(orgItemId, accountIds, accountType);

        if (!checkQuota)
        {
            throw ApiExceptionHelper.CreateApiException(-2607);
        }

        foreach (var accountId in accountIds)
        {
            var result = await _proxyProvider.ExchangeServer.SetMailboxTypeAsync(orgItemId, accountId, (int)accountType);
            if (result < 0)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }

    public async Task<ExchangeMailboxPlanUi> GetMailboxPlanById(int orgItemId, int planId)
    {
        var plan = await _proxyProvider.ExchangeServer.GetExchangeMailboxPlanAsync(orgItemId, planId);
        return plan.ToExchangeMailboxPlanUi();
    }

    public async Task<ExchangeMailboxStatsUi> GetExchangeStatistics(int orgItemId, int accountId)
    {
        var stats = await _proxyProvider.ExchangeServer.GetMailboxStatisticsAsync(orgItemId, accountId);
        return stats.ToExchangeMailboxStatsUi();
    }

    /// <summary>
    /// Settings are written in sequence with no rollback, so a failure partway leaves the earlier
    /// writes in place. A null archiving plan or disclaimer ID is sent as 0. The email signature is
    /// set only when SignatureId has a value, while the reply signature is always sent.
    /// </summary>
    public async Task SaveSettings(int orgItemId, int accountId, int packageId, ExchangeMailboxSettingsUi model)
    {
        await _proxyProvider.ExchangeServer.SetMailboxGeneralSettingsAsync(orgItemId, accountId, model.HideFromAddressBook, model.Disabled);
        await _proxyProvider.ExchangeServer.SetExchangeMailboxPlanAsync(
            orgItemId, accountId, model.MailboxPlanId, model.ArchivingMailboxPlanId.GetValueOrDefault(), model.EnableArchiving);
        await _proxyProvider.ExchangeServer.SetExchangeAccountDisclaimerIdAsync(orgItemId, accountId, model.DisclaimerId.GetValueOrDefault());
        await _proxyProvider.ExchangeServer.SetExchangeAccountJournalingRuleIdAsync(orgItemId, accountId, model.JournalingRuleId, model.JournalingRuleScope.MapEnum<TalleRex.Providers.Base.HostedSolution.Journaling.JournalingRuleScope>());
        if (model.SignatureId.HasValue)
        {
            await _proxyProvider.ExchangeServer.SetExchangeAccountEmailSignatureAsync(accountId, model.SignatureId.Value, orgItemId);
        }
        await _proxyProvider.ExchangeServer.SetExchangeAccountReplySignatureAsync(accountId, model.ReplySignatureId, orgItemId);
        await SaveSecuritySettings(orgItemId, accountId, packageId, model);
    }

    /// <summary>
    /// Email security is written only for packages with the EmailSecurity group. Journal email
    /// settings are applied only when the package's daily journal email setting is also enabled.
    /// </summary>
    private async Task SaveSecuritySettings(int orgItemId, int accountId, int packageId, ExchangeMailboxSettingsUi model)
    {
        var packageContext = await _packageContextService.GetCachedPackageContext(packageId);

        if (packageContext.HasGroup("EmailSecurity"))
        {
            await _proxyProvider.ExchangeServer.SetEmailSecurityAsync(orgItemId, accountId, model.EmailSecurityEnabled, false);

            var result = await _proxyProvider.Servers.IsDailyJournalEmailsSettingsEnabledAsync(packageId);

            if (result)
                await SetJournaling(orgItemId, accountId, model);
        }
    }

    /// <summary>
    /// The current journal state is read first, even when it ends up unused. An enabled report
    /// turns journal email on with the mapped frequency. Otherwise a disable is sent only if the
    /// state reads as enabled, and when neither holds nothing is sent.
    /// </summary>
    private async Task SetJournaling(int orgItemId, int accountId, ExchangeMailboxSettingsUi model)
    {
        var isJournalEmailEnabled = await _proxyProvider.ExchangeServer.IsDailyJournalEmailEnabledAsync(orgItemId, accountId, true);

        if (model.ProtectionReport is { IsEnabled: true })
        {
            await _proxyProvider.ExchangeServer.EnableDailyJournalEmailAsync(orgItemId, accountId, model.ProtectionReportFrequency.MapEnum<TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum>());
        }
        else if (isJournalEmailEnabled)
        {
            await _proxyProvider.ExchangeServer.DisableDailyJournalEmailAsync(orgItemId, accountId);
        }
    }

    /// <summary>
    /// Does nothing for a null settings object. With no effective user, it throws
    /// UnauthorizedAccessException before any package lookup.
    /// </summary>
    private async Task SetMailboxUiOptions(ExchangeMailboxSettingsUi mailboxUi, int packageId)
    {
        if (mailboxUi is not null)
        {
            var user = await _authorizedUserProvider.GetEffectiveUserOrNull() ?? throw new UnauthorizedAccessException();
            var packageContext = await _packageContextService.GetCachedPackageContext(packageId);

            // Disabled and HideFromAddressBook are hidden only for a plain User role in a package
            // that has the IsConsumer quota. Any other role, or a package without that quota,
            // shows them.
            var hideConsumerUserFields = user.Role == TalleRex.EnterpriseServer.Base.Users.UserRole.User && packageContext.HasQuota("Exchange2007.IsConsumer");

            mailboxUi.Options.DisabledVisible = !hideConsumerUserFields;
            mailboxUi.Options.HideFromAddressBookVisible = !hideConsumerUserFields;
            mailboxUi.Options.SecurityGroupExists = packageContext.Groups.ContainsKey("EmailSecurity");
            mailboxUi.Options.IsDailyJournalEmailEnabled = await _proxyProvider.Servers.IsDailyJournalEmailsSettingsEnabledAsync(packageId);
            mailboxUi.Options.DisclaimerVisible = packageContext.HasQuota("Exchange2007.DisclaimersAllowed");
            mailboxUi.Options.RetensionPolicyVisible = packageContext.HasQuota("Exchange2013.AllowRetentionPolicy");
            mailboxUi.Options.JournalingRulesVisible = packageContext.HasQuota("Exchange2013.JournalingRulesUsers");
        }
    }

    /// <summary>
    /// The organization's own frequency wins unless the settings are null or set to Disabled. In
    /// that case the package-level daily journal frequency from the Servers endpoint is used
    /// instead.
    /// </summary>
    private async Task<EmailSecurityRecipientProtectionReportFrequencyEnumUi> GetDefaultProtectionReportFrequency(int itemId, int packageId)
    {
        var organizationSettings = await _proxyProvider.Organizations.GetOrganizationGeneralSettingsAsync(itemId);

        if (organizationSettings != null &&
            organizationSettings.EmailProtectionReportFrequency != TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum.Disabled)
        {
            return organizationSettings.EmailProtectionReportFrequency.ToEmailSecurityRecipientProtectionReportFrequencyEnumUi();
        }

        var frequency = await _proxyProvider.Servers.GetDailyJournalEmailsSettingsFrequencyAsync(packageId);
        return frequency.ToEmailSecurityRecipientProtectionReportFrequencyEnumUi();
    }

    /// <summary>
    /// Returns whether converting the given accounts to the target type stays within the
    /// organization's allocation. An allocated value of -1 passes without checking. The User type
    /// and any type without its own case always pass. Accounts are fetched one at a time to learn
    /// their current types.
    /// </summary>
    private async Task<bool> CheckMailboxTypesQuota(int orgItemId, int[] accountIds, ExchangeAccountType accountType)
    {
        var masterOrganizationStats = await _proxyProvider.Organizations.GetOrganizationStatisticsByOrganizationAsync(orgItemId);
        var organizationStatistics = masterOrganizationStats.ToOrganizationStatisticsUi();
        var accounts = new System.Collections.Generic.List<ExchangeAccountUi>();

        foreach (var accountId in accountIds)
        {
            accounts.Add((await _proxyProvider.ExchangeServer.GetAccountAsync(orgItemId, accountId)).ToExchangeAccountUi());
        }

        var count = accounts.Count;

        switch (accountType)
        {
            case ExchangeAccountType.User:
                return true;
            case ExchangeAccountType.Room:
            case ExchangeAccountType.Equipment:
                if (organizationStatistics.AllocatedResourceMailboxes == -1)
                {
                    return true;
                }
                // Room and Equipment share the resource mailbox pool, so accounts already of
                // either type add nothing. For example, with 5 allocated, 4 created and 2
                // accounts, one of them a Room, count becomes 1 and 5 >= 4 + 1 passes.
                count -= accounts.Count(x => x.AccountType is ExchangeAccountType.Equipment or ExchangeAccountType.Room);
                return organizationStatistics.AllocatedResourceMailboxes >= organizationStatistics.CreatedResourceMailboxes + count;
            case ExchangeAccountType.SharedMailbox:
                if (organizationStatistics.AllocatedSharedMailboxes == -1)
                {
                    return true;
                }
                // Accounts that are already shared mailboxes are not counted again. With 10
                // allocated, 8 created and 3 accounts, none of them shared, 10 >= 8 + 3 fails. If
                // one of the three were already shared, count would be 2 and the check would pass.
                count -= accounts.Count(x => x.AccountType is ExchangeAccountType.SharedMailbox);
                return organizationStatistics.AllocatedSharedMailboxes >= organizationStatistics.CreatedSharedMailboxes + count;
            case ExchangeAccountType.Mailbox:
                if (organizationStatistics.AllocatedMailboxes == -1)
                {
                    return true;
                }
                // The same rule applies to regular mailboxes: only accounts that are not yet
                // mailboxes count against the remaining allocation.
                count -= accounts.Count(x => x.AccountType is ExchangeAccountType.Mailbox);
                return organizationStatistics.AllocatedMailboxes >= organizationStatistics.CreatedMailboxes + count;
            default:
                return true;
        }
    }
}
