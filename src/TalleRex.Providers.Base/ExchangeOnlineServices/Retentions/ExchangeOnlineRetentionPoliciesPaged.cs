namespace TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;

/// <summary>
/// One page of the retention policies of an organization and the count of all of them.
/// </summary>
public class ExchangeOnlineRetentionPoliciesPaged
{
    public int TotalCount { get; set; }
    public List<ExchangeOnlineRetentionPolicy> Items { get; set; }
}
