namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// The billing address of a subscription. No caller reads a member of it yet.
/// </summary>
public class EcSubscriptionBillingAddress
{
}
