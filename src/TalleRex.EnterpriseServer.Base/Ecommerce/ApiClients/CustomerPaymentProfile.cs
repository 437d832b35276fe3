namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// A payment profile of a customer profile at the payment gateway.
/// </summary>
public class CustomerPaymentProfile
{
    public string Phone { get; set; }
    public string Zip { get; set; }
}
