namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeRMSTemplate
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
