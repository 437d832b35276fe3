/*
 * A customer profile from an ecommerce API client with profile id, description, email, merchant
 * customer id and payment profiles; PaymentProfiles has no initializer, so it is null until
 * assigned.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

public class CustomerProfileUi
{
    public string CustomerProfileId { get; set; }
    public string Description { get; set; }
    public string Email { get; set; }
    public int MerchantCustomerId { get; set; }
    public CustomerPaymentProfileUi[] PaymentProfiles { get; set; }
}
