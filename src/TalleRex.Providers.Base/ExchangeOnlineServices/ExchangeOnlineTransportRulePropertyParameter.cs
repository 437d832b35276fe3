namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineTransportRulePropertyParameter
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
}
