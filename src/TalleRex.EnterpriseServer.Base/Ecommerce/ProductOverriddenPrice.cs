namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A price of a product overridden for one subscription. No caller reads a member of it yet.
/// </summary>
public class ProductOverriddenPrice
{
}
