namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDynamicDistributionGroupDelegation
{
    public string DisplayName { get; set; }
    public Guid Id { get; set; }
    public ExchangeAccount[] SendAs { get; set; }
    public ExchangeAccount[] SendOnBehalf { get; set; }
}
