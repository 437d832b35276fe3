namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// The billing address of a subscription.
/// </summary>
public class EcSubscriptionBillingAddress
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int SubscriptionId { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string State { get; set; }
    public string Street { get; set; }
    public string Zip { get; set; }
    public string Email { get; set; }
}
