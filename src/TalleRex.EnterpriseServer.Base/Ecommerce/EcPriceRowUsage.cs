namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// How many subscriptions use a price row. No caller reads a member of it yet.
/// </summary>
public class EcPriceRowUsage
{
}
