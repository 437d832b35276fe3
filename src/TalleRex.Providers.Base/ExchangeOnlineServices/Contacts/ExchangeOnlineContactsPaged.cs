namespace TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

/// <summary>
/// One page of the mail contacts of an organization and the count of all of them.
/// </summary>
public class ExchangeOnlineContactsPaged
{
    public int TotalCount { get; set; }
    public List<ExchangeOnlineContactsTableItem> Items { get; set; }
}
