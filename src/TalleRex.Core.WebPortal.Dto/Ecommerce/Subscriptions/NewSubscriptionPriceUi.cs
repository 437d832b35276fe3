/*
 * Inputs for a new subscription's price: user, plan, price, package, subscription and next billing
 * date, plus optional price override, addons and billing address.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class NewSubscriptionPriceUi
{
    public int UserId { get; set; }
    public int PlanId { get; set; }
    public int PriceId { get; set; }
    public int PackageId { get; set; }
    public int SubscriptionId { get; set; }
    public DateTime NextBillingDateAt { get; set; }
    //additional params
    public ProductOverridenPriceUi OverriddenPrice { get; set; }
    public PurchaseProductInfoUi[] Addons { get; set; }
    public SubscriptionBillingAddressUi Address { get; set; }
}
