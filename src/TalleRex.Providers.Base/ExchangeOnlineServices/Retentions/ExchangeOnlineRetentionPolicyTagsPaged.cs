namespace TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;

/// <summary>
/// One page of the retention policy tags of an organization and the count of all of them.
/// </summary>
public class ExchangeOnlineRetentionPolicyTagsPaged
{
    public int TotalCount { get; set; }
    public List<ExchangeOnlineRetentionPolicyTag> Items { get; set; }
}
