namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A global transport rule template as offered for import into an organization.
/// </summary>
public class GlobalExchangeOnlineTransportRuleTemplateForImport
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public bool UseAsDefaultForCustomers { get; set; }
}
