namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A change made to a price row's state. No caller reads a member of it yet.
/// </summary>
public class EcPriceRowChange
{
}
