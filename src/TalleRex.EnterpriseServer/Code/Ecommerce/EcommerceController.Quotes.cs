using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// What a new subscription will cost before it is bought: the first period (or the part up to a chosen billing
/// date) and setup fees, for the plan and its addons. No tax service is reachable, so no tax is added.
/// </summary>
public partial class EcommerceController
{
    public TaxJarOrderPrice? GetNewSubscriptionPrice(int userId, int planId, int priceId, ProductOverriddenPrice? overridenPrice, EcAddonInfo[] addons,
        int? subscriptionId, TaxJarAddress address) =>
        Quote(userId, planId, priceId, overridenPrice, addons, null);

    public TaxJarOrderPrice? GetNewSubscriptionSurcharge(int userId, int planId, int priceId, ProductOverriddenPrice? overridenPrice, DateTime nextBillingAt,
        int packageId, EcAddonInfo[] addons, int? subscriptionId, TaxJarAddress address)
    {
        if (packageId > 0 && !_db.Packages.Any(p => p.PackageID == packageId && p.UserID == userId))
            throw new ArgumentException($"Space {packageId} is not one of user {userId}'s.");
        return Quote(userId, planId, priceId, overridenPrice, addons, nextBillingAt);
    }

    private TaxJarOrderPrice Quote(int userId, int planId, int priceId, ProductOverriddenPrice? overridden, EcAddonInfo[]? addons, DateTime? until)
    {
        _security.CheckUserAccess(_db, userId);
        if (overridden != null && !_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator sells at an overridden price.");
        var items = new List<TaxJarLineItem>();
        // A cart of addons alone (or the summary's emptied cart after a purchase) has no plan line.
        if (planId > 0)
            QuoteLine(planId, priceId, overridden, 1, until, items);
        foreach (var addon in addons ?? Array.Empty<EcAddonInfo>())
            QuoteLine(addon.PlanId, addon.PriceId, addon.OverridenPrice, Math.Max(1, addon.Qty), addon.MinBillingAt ?? until, items);
        var amount = items.Sum(i => i.UnitPrice * i.Quantity);
        return new TaxJarOrderPrice { Amount = amount, TaxAmount = 0, TaxRate = 0, TotalAmount = amount, OrderItems = items.ToArray() };
    }

    private void QuoteLine(int planId, int priceId, ProductOverriddenPrice? overridden, int quantity, DateTime? until, List<TaxJarLineItem> items)
    {
        var product = _db.EcProducts.FirstOrDefault(p => p.PlanId == planId) ?? throw new ArgumentException($"Plan {planId} is not sold.");
        var price = _db.EcProductPrices.FirstOrDefault(p => p.PriceId == priceId && p.PlanId == planId && p.ArchivedAt == null && !p.Disabled)
            ?? throw new ArgumentException($"Price {priceId} is not on sale for plan {planId}.");
        var now = DateTime.UtcNow;
        var unit = overridden?.Price ?? UnitPrice(price, quantity);
        if (until is { } end && end > now)
        {
            var full = (decimal)(Period(price, now) - now).TotalDays;
            unit = Math.Round(unit * (decimal)(end - now).TotalDays / full, 2);
        }
        items.Add(new TaxJarLineItem { Id = planId.ToString(), Quantity = quantity, UnitPrice = unit, ProductTaxCode = product.TaxCategory ?? "", Description = product.Name ?? "" });
        var setup = overridden?.SetupFee ?? product.SetupFee ?? 0m;
        if (setup > 0)
            items.Add(new TaxJarLineItem { Id = $"{planId}-setup", Quantity = 1, UnitPrice = setup, ProductTaxCode = product.TaxCategorySetup ?? "", Description = $"{product.Name} setup fee" });
    }
}
