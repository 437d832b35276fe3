using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Ecommerce;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// The seller's tools over a product's prices (cost changes, price rows in use, add-on reconciliation), and domain
/// products: plans whose "DomainRegistrar.TopLevelDomains" quota sells top-level domains, whose private (privacy
/// protected) domains are priced apart. The price-tool models carry no fields yet, so each item stands for one row.
/// </summary>
public partial class EcommerceController
{
    private const string TopLevelDomainsQuota = "DomainRegistrar.TopLevelDomains";

    /// <summary>A cost change beyond this share of the old cost must be confirmed with allowLargeChange.</summary>
    private const decimal LargeCostChange = 0.5m;

    /// <summary>
    /// Sets the product's cost; one change is returned per value changed. The price updates carry no values of their
    /// own, so the prices stay as they are.
    /// </summary>
    public IEnumerable<EcPriceChange> SetEcProductPricing(int planId, decimal? cost, EcPriceUpdate[] prices, bool allowLargeChange = false)
    {
        PlanRow(planId);
        var product = _db.EcProducts.FirstOrDefault(p => p.PlanId == planId) ?? throw new ArgumentException($"Plan {planId} is not sold.");
        var changes = new List<EcPriceChange>();
        if (cost != null && cost != product.Cost)
        {
            if (cost < 0)
                throw new ArgumentException("A product's cost can't be negative.");
            var old = product.Cost ?? 0m;
            if (!allowLargeChange && old > 0 && Math.Abs(cost.Value - old) / old > LargeCostChange)
                throw new InvalidOperationException($"The cost moves by more than {LargeCostChange:P0}; confirm the large change to apply it.");
            product.Cost = cost;
            changes.Add(new EcPriceChange());
        }
        _db.SaveChanges();
        return changes;
    }

    /// <summary>One item per live addon subscription of the plan (or of every addon plan the caller sells) that bills a space's addon.</summary>
    public IEnumerable<EcMosAddonReconciliation> GetEcMosReconciliation(int? planId = null)
    {
        if (planId != null)
            PlanRow(planId.Value);
        else if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator reconciles every addon.");
        var priceIds = _db.EcProductPrices.Where(p => planId == null || p.PlanId == planId).Select(p => p.PriceId).ToList();
        return _db.EcSubscriptions.Where(s => priceIds.Contains(s.PriceId) && s.PackageAddonId != null && s.ArchivedAt == null && s.CanceledAt == null)
            .Select(s => s.Id).ToList().Select(_ => new EcMosAddonReconciliation()).ToList();
    }

    /// <summary>One item per current price row of the product.</summary>
    public IEnumerable<EcPriceRowUsage> GetEcPriceRowUsage(int planId)
    {
        PlanRow(planId);
        return _db.EcProductPrices.Where(p => p.PlanId == planId && p.ArchivedAt == null).OrderBy(p => p.PriceId).Select(p => p.PriceId).ToList()
            .Select(_ => new EcPriceRowUsage()).ToList();
    }

    /// <summary>
    /// The row states carry neither the row nor the state yet, so no row changes; a product not sold is refused.
    /// </summary>
    public EcPriceRowChange[] SetEcPriceRowsEnabled(int planId, EcPriceRowState[] rows, bool allowDisableWithActiveSubscriptions = false)
    {
        PlanRow(planId);
        if (!_db.EcProducts.Any(p => p.PlanId == planId))
            throw new ArgumentException($"Plan {planId} is not sold.");
        return [];
    }

    /// <summary>A domain product sells top-level domains: its plan's top-level domains quota is set.</summary>
    public bool IsDomainProduct(int planId)
    {
        PlanRow(planId);
        return TopLevelDomainFlags(planId) != 0;
    }

    /// <summary>
    /// The privacy protected domains that the space holds among the top-level domains the addon's plan sells, at
    /// most the addon's quantity: those are billed at the private domain price.
    /// </summary>
    public int GetPackageAddonPrivateDomainsQuantity(int packageAddonId)
    {
        var addon = _db.PackageAddons.FirstOrDefault(a => a.PackageAddonID == packageAddonId) ?? throw new ArgumentException($"Addon {packageAddonId} was not found.");
        var owner = _db.Packages.Where(p => p.PackageID == addon.PackageID).Select(p => p.UserID).First();
        _security.CheckUserAccess(_db, owner);
        var flags = TopLevelDomainFlags(addon.PlanID);
        if (flags == 0)
            return 0;
        var tlds = _db.DomainRegistrarTopLevelDomains.Where(t => t.DeletedAt == null).ToList()
            .Where(t => flags == -1 || (flags & t.Flag) == t.Flag).Select(t => "." + t.Name.TrimStart('.').ToLowerInvariant()).ToList();
        var count = _db.DomainRegistrarDomains.Where(d => d.PackageId == addon.PackageID && d.Active && d.Privacy == true).Select(d => d.Name).ToList()
            .Count(n => tlds.Any(t => (n ?? "").ToLowerInvariant().EndsWith(t, StringComparison.Ordinal)));
        return Math.Min(count, Math.Max(0, addon.Quantity));
    }

    private long TopLevelDomainFlags(int planId) =>
        (from hq in _db.HostingPlanQuotas
         join q in _db.Quotas on hq.QuotaID equals q.QuotaID
         where hq.PlanID == planId && q.QuotaName == TopLevelDomainsQuota
         select (long?)hq.QuotaValue).FirstOrDefault() ?? 0;
}
