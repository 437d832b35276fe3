namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Storage usage of a mailbox with the panel's account id and the count of its items.
/// </summary>
public class ExchangeOnlineMailboxStorageUsageDetailedExtended : ExchangeOnlineMailboxStorageUsageDetailed
{
    public int AccountId { get; set; }
    public long ItemsCount { get; set; }
}
