namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// A customer's profile at the payment gateway, with its payment profiles.
/// </summary>
public class CustomerProfile
{
    public string CustomerProfileId { get; set; }
    public string Description { get; set; }
    public string Email { get; set; }
    public int MerchantCustomerId { get; set; }
    public CustomerPaymentProfile[] PaymentProfiles { get; set; }
}
