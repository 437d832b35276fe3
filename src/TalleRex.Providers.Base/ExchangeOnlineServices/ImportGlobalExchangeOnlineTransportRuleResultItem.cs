namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Outcome of importing one global transport rule template: the priority it got, or the error.
/// </summary>
public class ImportGlobalExchangeOnlineTransportRuleResultItem
{
    public int TemplateId { get; set; }
    public string Name { get; set; }
    public int Priority { get; set; }
    public bool Success { get; set; }
    public string Error { get; set; }
}
