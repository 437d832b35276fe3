using System;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>Who takes part in the store: sellers (accounts whose plans are sold) and their customers, and the addons a plan offers.</summary>
public partial class EcommerceController
{
    /// <summary>
    /// An account sells when its own e-commerce policy is on (the plan page then makes its plans products); one that
    /// inherits its owner's policy buys from that owner.
    /// </summary>
    public bool IsEcommerceOwner(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return UserSettingsStore.ReadOwn(_db, userId, UserSettings.ECOMMERCE_POLICY)?.GetBool(UserSettings.ECOMMERCE_POLICY_Ecommerce_Enabled) == true;
    }

    /// <summary>A customer has a subscription, a customer profile or a payment profile (the cart sends a user with none to make one).</summary>
    public bool IsEcommerceCustomer(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcSubscriptions.Any(s => s.UserId == userId) || _db.EcCustomers.Any(c => c.MerchantCustomerId == userId)
            || _db.EcPaymentProfiles.Any(p => p.UserId == userId && p.ArchivedAt == null);
    }

    /// <summary>The store shows for a seller, and for a customer whose account above it sells.</summary>
    public bool ECommerceEnabled(int userId)
    {
        if (IsEcommerceOwner(userId))
            return true;
        var ownerId = _db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefault();
        return ownerId != null && _db.HostingPlans.Any(h => h.UserID == ownerId && _db.EcProducts.Any(p => p.PlanId == h.PlanID));
    }

    /// <summary>Plans where the boolean quota is on (a value other than 0).</summary>
    public int[] GetHostingPlanIdsWithEnabledBooleanQuota(string quotaName) =>
        (from hq in _db.HostingPlanQuotas
         join q in _db.Quotas on hq.QuotaID equals q.QuotaID
         where q.QuotaName == quotaName && hq.QuotaValue != 0
         select hq.PlanID).Distinct().OrderBy(id => id).ToArray();

    /// <summary>The seller's addon products with a price for this plan (or for any plan).</summary>
    public Product[] GetAddonProducts(int planId, bool includeDomains, bool? visibleInMarketPlace)
    {
        var plan = PlanRow(planId);
        var sellerId = plan.UserID;
        var addons = _db.HostingPlans.Where(h => h.UserID == sellerId && h.IsAddon).Select(h => h.PlanID).ToList();
        var offered = _db.EcProductPrices.Where(p => addons.Contains(p.PlanId) && p.ArchivedAt == null && !p.Disabled && (p.ParentPlanId == null || p.ParentPlanId == planId))
            .Select(p => p.PlanId).Distinct().ToList();
        return Products(sellerId, true, visibleInMarketPlace, onlyAvailable: false)
            .Where(p => offered.Contains(p.PlanId) && (includeDomains || p.Prices.All(pr => pr.PrivateDomainPrice == null)))
            .ToArray();
    }
}
