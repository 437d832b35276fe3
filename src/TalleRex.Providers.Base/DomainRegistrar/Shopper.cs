namespace TalleRex.Providers.Base.DomainRegistrar;

/// <summary>A customer account at the registrar, under which domains are registered.</summary>
public class Shopper
{
    public string Email { get; set; }
    public string NameFirst { get; set; }
    public string NameLast { get; set; }
    public string MarketId { get; set; }
    public int? ExternalId { get; set; }
}
