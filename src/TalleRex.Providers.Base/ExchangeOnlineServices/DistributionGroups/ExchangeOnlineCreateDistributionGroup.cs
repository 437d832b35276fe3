namespace TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;

public class ExchangeOnlineCreateDistributionGroup
{
    public string Email { get; set; }
    public DistributionGroupType GroupType { get; set; }
    public List<string> ManagedBy { get; set; }
    public string Name { get; set; }
}
