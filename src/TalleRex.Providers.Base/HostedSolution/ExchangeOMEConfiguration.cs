namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeOMEConfiguration
{
    public string Name { get; set; }
}
