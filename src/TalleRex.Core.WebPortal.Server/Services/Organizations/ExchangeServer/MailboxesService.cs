/*
 * Backs the organization's mailbox pages: paged listing, the user list, signature name lookup,
 * usage figures, storage statistics and two ways to create mailboxes. CreateMailboxes adds
 * mailboxes to existing accounts one at a time and sets signatures and email security for each,
 * then sets journaling once for the whole batch. CreateMailbox prepares a new user model through
 * ActiveUsersCreateService and submits a single creation task. The proxy provider makes the server
 * calls, and quota and group checks read the cached package context.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

public class MailboxesService : IScopedService
{
    private readonly ExchangeDistributionListService _distributionListService;
    private readonly PackageContextService _packageContextService;
    private readonly IProxyProvider _proxyProvider;
    private readonly ActiveUsersCreateService _userService;

    public MailboxesService(IProxyProvider proxyProvider, PackageContextService packageContextService,
        ExchangeDistributionListService distributionListService,
        ActiveUsersCreateService userService)
    {
        _proxyProvider = proxyProvider;
        _packageContextService = packageContextService;
        _distributionListService = distributionListService;
        _userService = userService;
    }

    /// <summary>
    /// Returns an empty string when there are no settings, when SignatureId is negative, or when
    /// the id matches none of the organization's signatures. Note that the settings call takes
    /// mailboxId before orgItemId.
    /// </summary>
    public async Task<string> GetMailboxSignatureName(int orgItemId, int mailboxId)
    {
        EmailSignatureSettings signatureSettings =
            await _proxyProvider.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(mailboxId, orgItemId);

        if (signatureSettings == null || signatureSettings.SignatureId < 0)
        {
            return string.Empty;
        }

        EmailSignature[] signatures = await _proxyProvider.Organizations.GetOrganizationEmailSignaturesAsync(orgItemId);

        EmailSignature signature = Array.Find(signatures, s => s.ID == signatureSettings.SignatureId);

        return signature?.Name ?? string.Empty;
    }

    public async Task<bool> ServiceLevelsEnabled(int packageId)
    {
        PackageContext packageContext = await _packageContextService.GetCachedPackageContext(packageId);

        // Service levels count as enabled when the package context's Groups contain the exact key
        // "Service Levels".
        return packageContext.Groups.ContainsKey("Service Levels");
    }

    public async Task<MailboxRow[]> GetExchangeServerMailboxesPaged(MailboxTablePagedFilter filter)
    {
        // The start row is PageIndex times PageSize, so page 2 with size 25 starts at row 50.
        // OrderBy is upper-cased with the invariant culture, and a null OrderBy stays null.
        ExchangeAccountsPaged exchangeAccountsPaged =
            await _proxyProvider.ExchangeServer.GetAccountsPagedAsync(
                filter.OrgItemId,
                GetAccountTypes(filter),
                filter.FilterColumn,
                filter.FilterValue,
                filter.OrderBy?.ToUpperInvariant(),
                filter.PageIndex * filter.PageSize,
                filter.PageSize,
                false,
                filter.LocationForFilter,
                true);

        return WebMapper.ToArray(
            exchangeAccountsPaged.PageItems,
            WebMapper.ToMailboxRow);
    }

    /// <summary>
    /// Produces a comma-joined list of numeric ExchangeAccountType values. With no display flags
    /// set, only Mailbox is sent. The first two branches exclude each other, so Mailbox never
    /// appears twice. With user and resource flags set, the result is Mailbox, Room and Equipment,
    /// in that order.
    /// </summary>
    private static string GetAccountTypes(MailboxTablePagedFilter filter)
    {
        var accountTypes = new List<string>();

        if (filter is {DisplayUserMailboxes: false, DisplayResourceMailboxes: false, DisplaySharedMailboxes: false})
        {
            accountTypes.Add(((int) ExchangeAccountType.Mailbox).ToString(CultureInfo.InvariantCulture));
        }

        if (filter.DisplayUserMailboxes)
        {
            accountTypes.Add(((int) ExchangeAccountType.Mailbox).ToString(CultureInfo.InvariantCulture));
        }

        if (filter.DisplaySharedMailboxes)
        {
            accountTypes.Add(((int) ExchangeAccountType.SharedMailbox).ToString(CultureInfo.InvariantCulture));
        }

        if (filter.DisplayResourceMailboxes)
        {
            accountTypes.AddRange([
                ((int) ExchangeAccountType.Room).ToString(CultureInfo.InvariantCulture),
                ((int) ExchangeAccountType.Equipment).ToString(CultureInfo.InvariantCulture)
            ]);
        }

        return string.Join(",", accountTypes);
    }

    public async Task<Core.WebPortal.Dto.Organizations.Organization.OrganizationUserUi[]> GetUsers(int orgItemId)
    {
        // Starting at row 0 with int.MaxValue as the page size fetches all of the organization's
        // users in one page.
        OrganizationUser[] users =
            (await _proxyProvider.Organizations.GetOrganizationUsersPagedSimpleAsync(
                orgItemId,
                null,
                null,
                null,
                0,
                int.MaxValue,
                -1, 0, null, string.Empty, null, null
            )).PageUsers;

        return WebMapper.ToArray(users, WebMapper.ToOrganizationUserUi);
    }

    public async Task CreateMailboxes(int orgItemId, int packageId, MailboxCreateUi model)
    {
        // A null ExistingAccounts list returns before the journaling call at the end.
        if (model.ExistingAccounts == null)
        {
            return;
        }

        foreach (ExchangeAccountRow account in model.ExistingAccounts)
        {
            // A null UserModel skips every account, but the loop still finishes and journaling
            // below is still applied to all the account ids.
            if (model.UserModel == null)
            {
                continue;
            }
            
            await _proxyProvider.ExchangeServer.CreateMailboxAsync(
                orgItemId,
                account.AccountId,
                ExchangeAccountType.Mailbox,
                account.AccountName,
                account.DisplayName,
                account.PrimaryEmailAddress?.Split('@')[0],
                account.PrimaryEmailAddress?.Split('@')[1],
                model.UserModel.PasswordString,
                model.UserModel.AlternateEmail,
                model.UserModel.IsSendEmailSetupInstructions,
                model.UserModel.SendEmailSetupInstructions,
                model.UserModel.MailboxPlanId ?? 0,
                model.UserModel.ArchivingMailboxPlanId ?? 0,
                model.UserModel.SubscriberNumber,
                model.UserModel.EnableArchiving,
                model.UserModel.IsO365User,
                model.UserModel.IsSendWelcomeUserLetter,
                model.UserModel.SendWelcomeUserEmail,
                model.UserModel.TwoFactorProvider,
                model.UserModel.DeviceProfileOverride);

            if (model.UserModel.EmailSignatureId != null)
            {
                await _proxyProvider.ExchangeServer.SetExchangeAccountEmailSignatureAsync(account.AccountId,
                    model.UserModel.EmailSignatureId.Value, orgItemId);
            }

            if (model.UserModel.ReplySignatureId != null)
            {
                await _proxyProvider.ExchangeServer.SetExchangeAccountReplySignatureAsync(account.AccountId,
                    model.UserModel.ReplySignatureId, orgItemId);
            }
                
            // Security settings are applied per account after its mailbox and signatures exist,
            // and the cached package context is reread on each pass.
            await SetSecuritySettings(
                orgItemId,
                account.AccountId,
                packageId,
                model);
        }

        // Journaling is set once for the whole batch, using the ids of all existing accounts.
        await _distributionListService.SetJournaling(
            model.ExistingAccounts.Select(a => a.AccountId).ToArray(),
            orgItemId,
            model.JournalingRuleId,
            model.JournalingRuleScope);
    }

    public async Task CreateMailbox(MailboxCreateUi model)
    {
        if (model.UserModel == null)
        {
            return;
        }

        // PrepareModel runs before the mapping so that the mapped task model reflects the prepared
        // user model.
        await _userService.PrepareModel(model.UserModel);

        CreateUserTaskExecuteDataModel executeModel = WebMapper.ToCreateUserTaskExecuteDataModel(model.UserModel);

        executeModel.AlternateEmail = model.UserModel.AlternateEmail;
        // The primary address is taken from the UPN, and Name copies AccountName after mapping.
        executeModel.PrimaryEmailAddress = model.UserModel.UserPrincipalName;
        executeModel.Name = executeModel.AccountName;
        executeModel.SubscruberNumber = model.UserModel.SubscriberNumber;
        executeModel.IsMailboxUser = true;
        executeModel.JournalingRule = new Tuple<int, JournalingRuleScope>(model.JournalingRuleId,
            WebMapper.MapEnum<JournalingRuleScope>(model.JournalingRuleScope));

        // Returns a result code rather than throwing; an error code becomes an ApiException on the
        // next line.
        int result = await _proxyProvider.ExchangeServer.CreateMailboxTaskAsync(executeModel);

        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    private async Task SetSecuritySettings(int orgItemId, int accountId, int packageId, MailboxCreateUi model)
    {
        PackageContext cntx = await _packageContextService.GetCachedPackageContext(packageId);
        // Email security is set only when a user model exists and the package has the
        // "EmailSecurity" group. Daily journal settings are further gated per package.
        if (model.UserModel != null && PackageContextHelper.HasGroup(cntx, "EmailSecurity"))
        {
            await _proxyProvider.ExchangeServer.SetEmailSecurityAsync(orgItemId, accountId,
                model.UserModel.EnableEmailSecurity, false);

            var journalingallowed = await _proxyProvider.Servers.IsDailyJournalEmailsSettingsEnabledAsync(packageId);

            if (journalingallowed)
            {
                await SetJournaling(orgItemId, accountId, model);
            }
        }
    }

    /// <summary>
    /// Daily journal email is enabled when requested. Otherwise it is disabled only if it is
    /// currently on, so accounts that never had it get no disable call.
    /// </summary>
    private async Task SetJournaling(int orgItemId, int accountId, MailboxCreateUi model)
    {
        bool dailyRecipientEmailProtectionReportEnabled =
            await _proxyProvider.ExchangeServer.IsDailyJournalEmailEnabledAsync(orgItemId, accountId, true);

        if (model.UserModel is {EnableDailyJournalEmail: true})
        {
            await _proxyProvider.ExchangeServer.EnableDailyJournalEmailAsync(
                orgItemId,
                accountId,
                WebMapper.MapEnum<EmailSecurityRecipientProtectionReportFrequencyEnum>(model
                    .UserModel.EmailProtectionReportFrequency));
        }
        else if (dailyRecipientEmailProtectionReportEnabled)
        {
            await _proxyProvider.ExchangeServer.DisableDailyJournalEmailAsync(orgItemId, accountId);
        }
    }

    public async Task<bool> GetForwardingEnabled(int orgItemId, int accountId)
    {
        ExchangeMailbox mb = await _proxyProvider.ExchangeServer.GetMailboxMailFlowSettingsAsync(orgItemId, accountId);

        // A null mail flow result is reported as forwarding off.
        return mb?.EnableForwarding ?? false;
    }


    public async Task<ExchangeMailboxUsageAndLimitOnlyUi> GetExchangeMailboxUsage(int orgItemId, int mailboxId)
    {
        ExchangeMailboxUsageLimitOnly usage = await _proxyProvider.ExchangeServer.GetExchangeMailboxUsageAndLimitOnlyAsync(orgItemId, mailboxId);
        
        return WebMapper.ToExchangeMailboxUsageAndLimitOnlyUi(usage);
    }
    
    public async Task<StorageUsageBreakdown> GetMailboxesStatistics(int orgItemId)
    {
        var result = new StorageUsageBreakdown();

        ExchangeItemStatistics[] stats =
            await _proxyProvider.ExchangeServer.GetMailboxesStatisticsAsync(orgItemId);

        result.Statistics = WebMapper.ToArray(
            stats, WebMapper.ToExchangeItemStatisticsUi);

        OrganizationStatistics org =
            await _proxyProvider.ExchangeServer.GetOrganizationStatisticsByOrganizationAsync(orgItemId);

        // The mailbox count comes from the organization statistics, not from the number of
        // per-mailbox rows, and it is also the divisor for the average.
        result.TotalMailboxes = org.CreatedMailboxes;
        result.TotalMailboxItems = result.Statistics.Sum(s => s.TotalItems);

        result.TotalArchivingMailboxesSize = result.Statistics.Sum(s => s.ArchivingTotalSizeMb);
        result.TotalLigitationMailboxesSize = result.Statistics.Sum(s => s.LitigationHoldTotalSizeMb);

        // A mailbox with a TotalSizeMB of 0 or less is counted as its litigation hold plus archive
        // size; for example 0, 100 and 50 count as 150.
        result.TotalMailboxesSize =
            result.Statistics.Sum(s => s.TotalSizeMB > 0 ? s.TotalSizeMB : (s.LitigationHoldTotalSizeMb + s.ArchivingTotalSizeMb));

        // A zero mailbox count gives an average of 0 instead of a division by zero; otherwise, for
        // example, 3000 MB over 4 mailboxes gives 750.
        result.AverageMailboxSize = org.CreatedMailboxes == 0 ? 0 : result.TotalMailboxesSize / org.CreatedMailboxes;

        return result;
    }

    public async Task CalculateOrganizationDiskspace(int orgItemId)
    {
        // The server returns a status code, and the helper below raises an ApiException when that
        // code is an error.
        int result = await _proxyProvider.ExchangeServer.CalculateOrganizationDiskspaceAsync(orgItemId);

        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }
}
