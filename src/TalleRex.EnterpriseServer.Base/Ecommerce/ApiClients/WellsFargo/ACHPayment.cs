namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// An ACH payment at the Wells Fargo gateway. Its callers use only the payment ids offered for the gateway's
/// check test (the policy page EcommerceWellsFargoGatewaySettings offers the same ids); the first is the default
/// when the policy stores none.
/// </summary>
public class ACHPayment
{
    public static readonly IReadOnlyList<string> PaymentIdsForTest = new[] { "100000001", "100000002", "100000004" };
}
