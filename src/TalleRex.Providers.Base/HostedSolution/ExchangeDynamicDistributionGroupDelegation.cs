namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDynamicDistributionGroupDelegation
{
    public string DisplayName { get; set; }
    public Guid Id { get; set; }
    public List<ExchangeAccount> SendAs { get; set; }
    public List<ExchangeAccount> SendOnBehalf { get; set; }
}
