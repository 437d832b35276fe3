namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

/// <summary>
/// Price is zero; SetupFee marks a one-time fee value.
/// </summary>
public enum ProductPriceValueTypeUi
{
    Price = 0,
    SetupFee = 1,
    // The subscription details tab's price entered over the plan's: the price's override.
    EnterPrice = Price
}
