namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineMailboxUsage
{
    public string ArchivingTotalSize { get; set; }
    public string LitigationHoldTotalSize { get; set; }
    public string MailboxName { get; set; }
    public string StorageUsageSize { get; set; }
}
