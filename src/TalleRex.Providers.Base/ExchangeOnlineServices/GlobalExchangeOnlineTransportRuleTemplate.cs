namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A transport rule kept as a global template that organizations can import; UseAsDefaultForCustomers
/// marks the ones applied to new customers.
/// </summary>
public class GlobalExchangeOnlineTransportRuleTemplate
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Comments { get; set; }
    public int Priority { get; set; }
    public bool Enabled { get; set; }
    public bool UseAsDefaultForCustomers { get; set; }
    public ExchangeOnlineTransportRule Rule { get; set; }
}
