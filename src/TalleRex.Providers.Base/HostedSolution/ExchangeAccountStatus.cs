namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Life-cycle state of an organization account, stored by number; the portal's ExchangeAccountStatusUi lists the
/// same members at the same numbers (WebMapper casts between them by value).
/// </summary>
public enum ExchangeAccountStatus
{
    Active = 0,
    Pending,
    PendingDeletion,
    LockedByAdministrator,
    PendingMailboxCreation,
    PendingUserCreation,
    PendingMailboxCreation_Error,
    PendingMailboxUpdate_Error,
    PendingUserCreation_Error,
    InQueueForMailExport,
    ArchivingMailboxOnPremise,
    ArchivingMailboxOnline,
    SystemError,
    NotProvisioned,
    ProvisioningPending,
    SyncError,
    WaitingEod,
    PendingSettings,
    PendingDeletingUser,
    PendingDeletingMailbox,
    PendingDeletingUserAndMailbox,
    PendingCreatingUser,
    PendingArchivingMailbox,
    PendingRemovingMailbox,
    PendingExportOnPremiseMailboxActiveUserArchives,
    PendingExportOnlineMailboxActiveUserArchives,
    PendingExportOnlineArchiveMailboxActiveUserArchives,
    PendingExportAllMailboxesActiveUserArchives
}
