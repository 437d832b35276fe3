namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// How a price is applied to the quantity bought.
/// </summary>
public enum PricingScheme
{
    UnitPricing = 0,
    Volume = 1,
    Tiered = 2,
    Stairstep = 3,
    Calculated = 4,
}
