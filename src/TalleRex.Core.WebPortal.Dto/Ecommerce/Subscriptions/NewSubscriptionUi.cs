/*
 * Same fields as NewSubscriptionPriceUi plus an optional payment profile id, carrying the plan,
 * price, package, addons, overrides and billing address for a new subscription.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class NewSubscriptionUi
{
    public int UserId { get; set; }
    public int PlanId { get; set; }
    public int PriceId { get; set; }
    public int? PaymentProfileId { get; set; }
    public int PackageId { get; set; }
    public int SubscriptionId { get; set; }
    public DateTime NextBillingDateAt { get; set; }

    //additional params
    public ProductOverridenPriceUi OverriddenPrice { get; set; }
    public PurchaseProductInfoUi[] Addons { get; set; }
    public SubscriptionBillingAddressUi Address { get; set; }
}
