namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Which mailbox an Exchange Online export task reads: the mailbox itself or its archive (passed by name as the
/// task's MAILBOX_TYPE parameter).
/// </summary>
public enum ExchangeOnlineMailboxType
{
    Mailbox,
    ArchivingMailbox
}
