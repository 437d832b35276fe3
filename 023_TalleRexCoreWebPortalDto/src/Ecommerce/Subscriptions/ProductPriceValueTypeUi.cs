namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

/// <summary>
/// Price is zero; SetupFee marks a one-time fee value.
/// </summary>
public enum ProductPriceValueTypeUi
{
    Price = 0,
    SetupFee = 1
}
