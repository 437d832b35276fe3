namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeDataClassification
{
    public string Identity { get; set; }
    public string Name { get; set; }
}
