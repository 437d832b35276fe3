namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A price and setup fee of a product overridden for one subscription.
/// </summary>
public class ProductOverriddenPrice
{
    public decimal? Price { get; set; }
    public decimal? SetupFee { get; set; }
}
