namespace TalleRex.Providers.Base.DomainRegistrar;

/// <summary>Whether a domain can be registered (or transferred), and at what price for which period.</summary>
public class DomainAvailableResult
{
    public string Domain { get; set; }
    public bool Available { get; set; }
    public decimal Price { get; set; }
    public string Currency { get; set; }
    public int Period { get; set; }
}
