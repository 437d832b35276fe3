namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The quota and the used size of a mailbox, without the other statistics.
/// </summary>
public class ExchangeOnlineMailboxUsageLimitOnly
{
    public string MailboxName { get; set; }
    public long LimitSizeInBytes { get; set; }
    public long UsageSizeInBytes { get; set; }
}
