namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

/// <summary>
/// One quantity tier of a price.
/// </summary>
public class ProductPriceQuantityIntervalEditModel
{
    public int IntervalId { get; set; }
    public int PriceId { get; set; }

    /// <summary>
    /// If 0 then quantity starts from 1.
    /// So quantity will be counted from the starting quantity, not from the ending quantity of the last layer.
    /// </summary>  
    public int StartingQuantity { get; set; }

    /// <summary>
    /// If 0 then quantity - any. Any number higher than the previous starting quantity.
    /// </summary>  
    public int EndingQuantity { get; set; }

    /// <summary>
    /// Price and IntervalPrice are non-nullable here, unlike the private domain amounts that may
    /// stay unset.
    /// </summary>
    public decimal Price { get; set; }
    public decimal IntervalPrice { get; set; }
    public decimal? PrivateDomainPrice { get; set; }
    public decimal? PrivateDomainIntervalPrice { get; set; }
}
