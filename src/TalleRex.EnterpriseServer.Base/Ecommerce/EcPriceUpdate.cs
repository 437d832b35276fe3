namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A new value for a price of a product. No caller reads a member of it yet.
/// </summary>
public class EcPriceUpdate
{
}
