namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeTransportRulePropertyParameter
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
}
