namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// The price of an order with its taxes, as TaxJar computes it. No caller reads a member of it yet.
/// </summary>
public class TaxJarOrderPrice
{
}
