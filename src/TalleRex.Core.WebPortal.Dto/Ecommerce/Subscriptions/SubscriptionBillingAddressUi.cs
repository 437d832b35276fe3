namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

/// <summary>
/// The billing address of a subscription (Address is the street line), also built from the user's own contact data.
/// </summary>
public class SubscriptionBillingAddressUi
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int SubscriptionId { get; set; }
    public string Email { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public string State { get; set; }
    public string ZipCode { get; set; }
    public string PhoneNumber { get; set; }
    public string SecondaryPhone { get; set; }
    public string Fax { get; set; }
}
