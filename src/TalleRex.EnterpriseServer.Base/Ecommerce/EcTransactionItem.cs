namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A transaction of a customer's balance. No caller reads a member of it yet.
/// </summary>
public class EcTransactionItem
{
}
