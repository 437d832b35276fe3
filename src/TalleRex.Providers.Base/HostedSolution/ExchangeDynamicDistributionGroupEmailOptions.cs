namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDynamicDistributionGroupEmailOptions
{
    public string DisplayName { get; set; }
    public List<ExchangeDynamicDistributionGroupEmail> EmailAddresses { get; set; }
    public Guid Id { get; set; }
}
