/*
 * Builds the option model shown before a mailbox is removed, then carries out either a mailbox
 * disable or a full user deletion. GetMailboxDeleteModel reads the account and its mailbox plan
 * and stops if the plan allows litigation hold. It then fills the archive, forwarding,
 * archive-user and remote AD flags from the cached package context. For a valid O365 account it
 * also adds mailbox and OneDrive details. DeleteMailbox takes that model back: with DeleteUser
 * false it only disables the mailbox, otherwise it checks the account status and sends a deletion
 * request whose result code goes to ApiExceptionHelper.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

public class MailboxDeleteService : IScopedService
{
    private readonly PackageContextService _packageContextService;
    private readonly IProxyProvider _proxyProvider;

    public MailboxDeleteService(IProxyProvider proxyProvider, PackageContextService packageContextService)
    {
        _proxyProvider = proxyProvider;
        _packageContextService = packageContextService;
    }

    public async Task<MailboxDeleteUi> GetMailboxDeleteModel(int orgItemId, int packageId, int mailboxId)
    {
        ExchangeAccount ea = await _proxyProvider.ExchangeServer.GetAccountAsync(orgItemId, mailboxId);

        var account = WebMapper.ToExchangeAccountUi(ea);

        var result = new MailboxDeleteUi {Account = account};

        ExchangeMailboxPlan exchangeMailboxPlan =
            await _proxyProvider.ExchangeServer.GetExchangeMailboxPlanAsync(orgItemId, account.MailboxPlanId);

        // A null plan counts as not allowing litigation hold, so the model is still built; a plan
        // that allows it ends the call with a localized error and no model is returned.
        if (exchangeMailboxPlan?.AllowLitigationHold == true)
        {
            result.Disabled = true;
            throw new ApiException(LocalizationHelper.Localize<MailboxDeleteService>(this, "Error.LigitationHold"));
        }

        // The package context is fetched only after the litigation check passes; the three Set
        // helpers below each read their quotas from this same context.
        PackageContext packageContext = await _packageContextService.GetCachedPackageContext(packageId);

        SetArchive(packageContext, result);

        SetEmailForwarding(packageContext, result);

        SetArchiveUser(packageContext, result);

        await SetDeleteFromRemoteAd(account.AccountId, result);

        // The option to leave the O365 user is visible only for O365 accounts not flagged as
        // wrong; the early return below uses the same condition.
        result.LeaveO365UserVisible = account is {IsO365Account: true, O365WrongAccount: false};

        // Non-O365 or wrong accounts return here, so O365UserHasMailbox,
        // ArchiveExchangeOnlineMailboxVisible and the OneDrive fields keep their default values.
        if (!account.IsO365Account || account.O365WrongAccount)
        {
            return result;
        }

        result.O365UserHasMailbox =
            await _proxyProvider.MicrosoftOnline.O365UserHasMailboxAsync(orgItemId, account.UserPrincipalName);;

        result.ArchiveExchangeOnlineMailboxVisible = true;

        O365OneDriveInfo[] oDriveList =
            await _proxyProvider.MicrosoftOnline.GetO365OneDrivesInfoAsync(orgItemId, [account.UserPrincipalName]);

        // The owner must equal the UPN exactly (ordinal string comparison); with no match the
        // quota and usage fields stay at their defaults.
        O365OneDriveInfo oneDrive = Array.Find(oDriveList, d => d.Owner == account.UserPrincipalName);

        if (oneDrive != null)
        {
            result.OneDriveStorageQuota = oneDrive.StorageQuotaMB;
            result.OneDriveStorageUsage = oneDrive.StorageUsageCurrentMB;
        }

        return result;
    }

    public async Task DeleteMailbox(int orgItemId, int mailboxId, MailboxDeleteUi model)
    {
        // When DeleteUser is false only the mailbox is disabled, using the forwardings and archive
        // flag from the model; the locked and pending-deletion checks below do not apply on this
        // path.
        if (!model.DeleteUser)
        {
            await _proxyProvider.ExchangeServer.DisableMailboxAsync(
                orgItemId,
                mailboxId,
                WebMapper.ToArray(model.Forwardings, WebMapper.ToExchangeMailForwarding),
                model.Archive);
            return;
        }
        
        int result;
        ExchangeAccount account = await _proxyProvider.ExchangeServer.GetAccountAsync(orgItemId, mailboxId);

        // Status is checked before any deletion request is built, so locked accounts and accounts
        // already being deleted are rejected with localized messages.
        if (account.AccountStatus == ExchangeAccountStatus.LockedByAdministrator)
        {
            throw new ApiException(LocalizationHelper.Localize<MailboxDeleteService>(this, "Error.AccountLocked"));
        }

        if (account.AccountStatus == ExchangeAccountStatus.PendingDeletion)
        {
            throw new ApiException(LocalizationHelper.Localize<MailboxDeleteService>(this, "Error.UserDeletionInProgress"));
        }

        esOrganizations esOrganizations = _proxyProvider.Organizations;

        // Personal-folder handling is fixed here (settings ignored, no folder deletion, empty
        // drive letter and reassignment id), and online forwards are always an empty list; only
        // on-premise forwardings come from the model.
        var deleteUserTaskExecuteDataModel = new DeleteUserTaskExecuteDataModel
        {
            ItemId = orgItemId,
            AccountId = mailboxId,
            EnableExchangeOnpremiseMailboxArchive = model.Archive,
            LeaveO365User = model.LeaveO365User,
            Forwards = WebMapper.ToArray(model.Forwardings, WebMapper.ToExchangeMailForwarding).ToList(),
            ForwardsOnline = [],
            DeletedAccountLink = model.DeletedUserLink,
            EnableExchangeOnlineMailboxArchive = model.ArchiveExchangeOnlineMailbox,
            DeleteFromRemoteAd = model.DeleteFromRemoteAd,
            IgnoreDeletePersonalFolderSettings = true,
            IsDeletePersonalFolder = false,
            PFDriveLetter = string.Empty,
            PFReassignToNewAccountId = string.Empty,
            IsArchiveUser = model.ArchiveUser
        };
        // A result code comes back instead of an exception; the helper below turns an error code
        // into an ApiException.
        result = await esOrganizations.SetDeletedUserAsync(deleteUserTaskExecuteDataModel);

        ApiExceptionHelper.ThrowApiExceptionIfError(result);
    }

    /// <summary>
    /// When the forced-archiving quota is on, ArchiveUser is set and locked by setting
    /// ArchiveUserEnabled to false; otherwise both fields keep whatever the model already had.
    /// </summary>
    private static void SetArchiveUser(PackageContext packageContext, MailboxDeleteUi model)
    {
        model.ForceUserDelete =
            PackageContextHelper.CheckQuota(packageContext, "HostedSolution.ForceUserArchivingOnDeletion");

        if (!model.ForceUserDelete)
        {
            return;
        }

        model.ArchiveUser = true;
        model.ArchiveUserEnabled = false;
    }

    private async Task SetDeleteFromRemoteAd(int accountId, MailboxDeleteUi model)
    {
        // The remote AD delete option is shown only when the Windows agent reports that this
        // account is a remote AD user.
        model.DeleteFromRemoteAdVisible = await _proxyProvider.WindowsAgent.IsRemoteAdUserAsync(accountId);
    }

    /// <summary>
    /// There are three outcomes: with no forwarding quota the option is hidden; with the force
    /// quota it is visible, checked and disabled; otherwise it is visible, editable and unchecked.
    /// </summary>
    private static void SetEmailForwarding(PackageContext packageContext, MailboxDeleteUi model)
    {
        model.EmailForwardingEnabled = true;

        if (!PackageContextHelper.CheckQuota(packageContext, "Exchange2013.EmailForwardingOnDeletion"))
        {
            model.EmailForwardingVisible = false;
            return;
        }

        model.EmailForwardingVisible = true;
        model.EmailForwarding = true;

        if (PackageContextHelper.CheckQuota(packageContext, "Exchange2013.ForceEmailForwardingOnUserDeletion"))
        {
            model.EmailForwardingEnabled = false;
            model.EmailForwarding = true;
            return;
        }

        model.EmailForwarding = false;
    }

    /// <summary>
    /// With no archiving quota the option is hidden; with the force quota Archive is true but also
    /// hidden, unlike forwarding, which stays visible and disabled; otherwise it is visible and
    /// unchecked.
    /// </summary>
    private static void SetArchive(PackageContext packageContext, MailboxDeleteUi model)
    {
        if (!PackageContextHelper.CheckQuota(packageContext, "Exchange2013.EnableMailboxArchivingOnDeletion"))
        {
            model.ArchiveVisible = false;
            return;
        }

        model.ArchiveVisible = true;
        model.Archive = true;

        if (PackageContextHelper.CheckQuota(packageContext, "Exchange2013.ForceMailboxArchivingOnUserDeletion"))
        {
            model.Archive = true;
            model.ArchiveVisible = false;
            return;
        }

        model.Archive = false;
    }
}
