namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// One page of Exchange accounts and the count of all accounts matching the filter.
/// </summary>
public class ExchangeAccountsPaged
{
    public int RecordsCount { get; set; }
    public ExchangeAccount[] PageItems { get; set; }
}
