/*
 * A request to reactivate a subscription, with optional payment profile and quantity, plus price
 * and next billing date.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class ReactivateModel
{
    public int? PaymentProfileId { get; set; }
    public int SubscriptionId { get; set; }
    public int UserId { get; set; }
    public int ParentId { get; set; }
    public int PriceId { get; set; }
    public int? Quantity { get; set; }
    public DateTime NextBillingAt { get; set; }
}
