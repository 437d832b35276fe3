namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

/// <summary>
/// PerUnit is zero and is the default pricing scheme.
/// </summary>
public enum PricingSchemeUi
{
    PerUnit = 0,
    Volume = 1,
    Tiered = 2,
    Stairstep = 3
}
