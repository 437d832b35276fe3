namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum ExchangeAccountStatusUi
{
    PendingMailboxCreation,
    PendingUserCreation,
    PendingMailboxCreation_Error,
    PendingMailboxUpdate_Error,
    PendingUserCreation_Error,
    InQueueForMailExport,
    Pending,
    ArchivingMailboxOnPremise,
    ArchivingMailboxOnline,
    SystemError,
    NotProvisioned,
    ProvisioningPending,
    Active,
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
