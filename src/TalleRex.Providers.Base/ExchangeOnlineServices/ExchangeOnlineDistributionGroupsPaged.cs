namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// One page of the distribution (or mail-enabled security) groups of an organization and the count of all of them.
/// </summary>
public class ExchangeOnlineDistributionGroupsPaged
{
    public int TotalCount { get; set; }
    public List<ExchangeOnlineDistributionGroupTableItem> Items { get; set; }
}
