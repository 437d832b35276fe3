namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// One page of the mailboxes of an organization and the count of all of them.
/// </summary>
public class ExchangeOnlineMailboxesPaged
{
    public int TotalCount { get; set; }
    public List<ExchangeOnlineMailboxTableItem> Items { get; set; }
}
