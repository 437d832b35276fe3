namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDomainName
{
    public string DomainName { get; set; }
}
