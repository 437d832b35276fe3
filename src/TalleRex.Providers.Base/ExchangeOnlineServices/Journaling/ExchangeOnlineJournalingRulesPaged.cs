namespace TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;

/// <summary>
/// One page of the journaling rules of an organization and the count of all of them.
/// </summary>
public class ExchangeOnlineJournalingRulesPaged
{
    public int TotalCount { get; set; }
    public List<ExchangeOnlineJournalingRule> Items { get; set; }
}
