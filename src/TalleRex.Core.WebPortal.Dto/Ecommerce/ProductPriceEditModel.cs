/*
 * One price of a plan: interval settings, pricing scheme, optional quantity tiers, an optional
 * parent price and plan, and separate private-domain amounts.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

public class ProductPriceEditModel
{
    public int PriceId { get; set; }
    public int PlanId { get; set; }
    public decimal? IntervalPrice { get; set; }
    public decimal? Price { get; set; }
    public PriceIntervalUnitUi? IntervalUnit { get; set; }
    public int Interval { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// A null ArchivedAt means no archive time is recorded for this price.
    /// </summary>
    public DateTime? ArchivedAt { get; set; }
    public PricingSchemeUi? PricingScheme { get; set; }
    /// <summary>
    /// QuantityIntervals is null unless assigned.
    /// </summary>
    public List<ProductPriceQuantityIntervalEditModel> QuantityIntervals { get; set; }
    public int? ParentPriceId { get; set; }
    public string ParentPlanName { get; set; }
    public bool Disabled { get; set; }
    public bool Custom { get; set; }
    public int? ParentPlanId { get; set; }
    public decimal? PrivateDomainIntervalPrice { get; set; }
    public decimal? PrivateDomainPrice { get; set; }
}
