namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A price of a product: per interval, with a pricing scheme and quantity intervals.
/// </summary>
public class ProductPrice
{
    public int PriceId { get; set; }
    public int PlanId { get; set; }
    public decimal? IntervalPrice { get; set; }
    public decimal? Price { get; set; }
    public PriceIntervalUnit? IntervalUnit { get; set; }
    public int Interval { get; set; }
    public string Name { get; set; }
    public DateTime? ArchivedAt { get; set; }
    public PricingScheme? PricingScheme { get; set; }
    public List<ProductPriceQuantityInterval> QuantityIntervals { get; set; } = new();
    public int? ParentPriceId { get; set; }
    public string ParentPlanName { get; set; }
    public bool Disabled { get; set; }
    public bool Custom { get; set; }
    public int? ParentPlanId { get; set; }
    public decimal? PrivateDomainIntervalPrice { get; set; }
    public decimal? PrivateDomainPrice { get; set; }
}
