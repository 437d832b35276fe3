namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name. The provider's
/// ExchangeAccountStatus lists the same members at the same numbers: WebMapper casts one to the other by value,
/// and a status that the page sets (an export) is stored through it and read back.
/// </summary>
public enum ExchangeAccountStatusUi
{
    Active,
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
    PendingExportAllMailboxesActiveUserArchives,
}
