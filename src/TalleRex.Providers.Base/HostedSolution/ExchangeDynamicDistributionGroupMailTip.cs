namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDynamicDistributionGroupMailTip
{
    public string DisplayName { get; set; }
    public Guid Id { get; set; }
    public string MailTip { get; set; }
}
