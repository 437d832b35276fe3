namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeOutboundConnector
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
