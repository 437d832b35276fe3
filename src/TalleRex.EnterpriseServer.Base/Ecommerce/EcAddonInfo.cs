namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// An add-on chosen with a new subscription: its plan, quantity, domains and price.
/// </summary>
public class EcAddonInfo
{
    public int PlanId { get; set; }
    public int Qty { get; set; }
    public int ExistingPackageAddonId { get; set; }
    public EcAddonDomainInfo[] Domains { get; set; }
    public int PriceId { get; set; }
    public ProductOverriddenPrice OverridenPrice { get; set; }
    public DateTime? MinBillingAt { get; set; }
}
