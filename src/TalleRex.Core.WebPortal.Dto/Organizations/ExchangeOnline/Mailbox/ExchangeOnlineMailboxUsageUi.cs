namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// Size and quota figures of an online mailbox as Exchange Online reports them (already formatted text), with its archive and retention state.
/// </summary>
public class ExchangeOnlineMailboxUsageUi
{
    public string StorageUsageSize { get; set; }
    public string StorageQuotaSize { get; set; }
    public string MaxSendSize { get; set; }
    public string MaxReceiveSize { get; set; }
    public string RecoverableItemsQuota { get; set; }
    public string LitigationHoldDuration { get; set; }
    public string LitigationHoldTotalSize { get; set; }
    public string RetentionPolicy { get; set; }
    public string ArchiveStatus { get; set; }
    public string ArchiveQuota { get; set; }
    public string ArchivingTotalSize { get; set; }
    public string WhenCreated { get; set; }
    public string WhenChanged { get; set; }
}
