namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDynamicDistributionGroupEmailOptions
{
    public string DisplayName { get; set; }
    public ExchangeEmailAddress[] EmailAddresses { get; set; }
    public Guid Id { get; set; }
}
