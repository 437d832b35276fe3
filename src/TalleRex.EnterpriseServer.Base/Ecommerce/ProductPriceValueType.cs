namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// Which value of a price is overridden.
/// </summary>
public enum ProductPriceValueType
{
    Price = 0,
    SetupFee = 1,
}
