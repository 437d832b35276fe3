namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// The price of a product price for quantities from StartingQuantity to EndingQuantity.
/// </summary>
public class ProductPriceQuantityInterval
{
    public int IntervalId { get; set; }
    public int PriceId { get; set; }
    public int StartingQuantity { get; set; }
    public int EndingQuantity { get; set; }
    public decimal Price { get; set; }
    public decimal IntervalPrice { get; set; }
    public decimal? PrivateDomainPrice { get; set; }
    public decimal? PrivateDomainIntervalPrice { get; set; }
}
