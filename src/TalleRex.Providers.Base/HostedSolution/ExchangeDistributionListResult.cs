using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Outcome of reading a distribution list, carrying the list itself.
/// </summary>
public class ExchangeDistributionListResult : ResultObject
{
    public ExchangeDistributionList Value { get; set; }
}
