namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

/// <summary>
/// UnitPricing is zero and is the default pricing scheme.
/// </summary>
public enum PricingSchemeUi
{
    UnitPricing = 0,
    Volume = 1,
    Tiered = 2,
    Stairstep = 3,
    /// <summary>The band price times the quantity (EcommerceHelper.GetPrice).</summary>
    Calculated = 4
}
