namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDynamicDistributionGroupDeliveryManagement
{
    public List<ExchangeAccount> AcceptAccounts { get; set; }
    public string DisplayName { get; set; }
    public Guid Id { get; set; }
    public List<ExchangeAccount> RejectAccounts { get; set; }
    public bool RequireSenderAuthenticationEnabled { get; set; }
}
