namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A change made to a product's pricing. No caller reads a member of it yet.
/// </summary>
public class EcPriceChange
{
}
