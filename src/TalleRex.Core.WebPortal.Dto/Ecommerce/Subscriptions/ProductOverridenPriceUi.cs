/*
 * Price and setup fee overrides; each may be left null.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class ProductOverridenPriceUi
{
    public decimal? Price { get; set; }
    public decimal? SetupFee { get; set; }
}
