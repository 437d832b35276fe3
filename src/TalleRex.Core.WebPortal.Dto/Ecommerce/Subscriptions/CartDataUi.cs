/*
 * Cart state: addons and hosting plans keyed by int, each starting as an empty dictionary, plus
 * the selected hosting price, parent subscription, package and minimum Azure billing date.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class CartDataUi
{
    // id, info
    public Dictionary<int, CartProductInfoUi> Addons { get; set; } = [];

    public int HostingPlanPriceId { get; set; }

    public Dictionary<int, CartProductInfoUi> HostingPlans { get; set; } = [];

    public int ParentSubscriptionId { get; set; }

    public int PackageId { get; set; }

    public DateTime? MinAzureBillingDate { get; set; }

    public bool IsNewSubscriptionMode { get; set; }
    public int SelectedSubscriptionSpaceId { get; set; }
}
