namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// The enabled state to set on a price row. No caller reads a member of it yet.
/// </summary>
public class EcPriceRowState
{
}
