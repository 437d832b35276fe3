namespace TalleRex.EnterpriseServer.Base.DomainRegistrar;

/// <summary>
/// A store product that sells top-level domains: QuotaValue holds the flags of the top-level
/// domains it sells.
/// </summary>
public class TopLevelDomainProductInfo
{
    public int PlanId { get; set; }
    public string Name { get; set; }
    public long QuotaValue { get; set; }
}
