/*
 * One product in a purchase: plan, price, quantity, existing addon id, domains, price override and
 * optional minimum billing date.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class PurchaseProductInfoUi
{
    public int PlanId { get; set; }
    public int Qty { get; set; }
    public int ExistingPackageAddonId { get; set; }
    public AddonDomainInfoUi[] Domains { get; set; }
    public int PriceId { get; set; }
    public ProductOverridenPriceUi OverridenPrice { get; set; }
    public DateTime? MinBillingAt { get; set; }
}
