using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

public partial class EcommerceController
{
    /// <summary>Sells a hosting plan of the caller's reach, with its prices.</summary>
    public void CreateEcProduct(Product product)
    {
        var plan = PlanRow(product.PlanId);
        if (_db.EcProducts.Any(p => p.PlanId == plan.PlanID))
            throw new InvalidOperationException($"Plan {plan.PlanID} is sold already.");
        var row = new EcProductsEntity { PlanId = plan.PlanID };
        ApplyProduct(row, product, plan.UserID);
        _db.EcProducts.Add(row);
        _db.SaveChanges();
        SetPrices(plan.PlanID, product.Prices);
        _db.SaveChanges();
    }

    public void UpdateEcProduct(Product product)
    {
        var plan = PlanRow(product.PlanId);
        var row = _db.EcProducts.FirstOrDefault(p => p.PlanId == plan.PlanID) ?? throw new ArgumentException($"Plan {plan.PlanID} is not sold.");
        ApplyProduct(row, product, plan.UserID);
        SetPrices(plan.PlanID, product.Prices);
        _db.SaveChanges();
    }

    /// <summary>A product whose prices carry live subscriptions stays on sale.</summary>
    public void DeleteEcProduct(int planId)
    {
        PlanRow(planId);
        var row = _db.EcProducts.FirstOrDefault(p => p.PlanId == planId) ?? throw new ArgumentException($"Plan {planId} is not sold.");
        var priceIds = _db.EcProductPrices.Where(p => p.PlanId == planId).Select(p => p.PriceId).ToList();
        if (_db.EcSubscriptions.Any(s => priceIds.Contains(s.PriceId) && s.ArchivedAt == null && s.CanceledAt == null))
            throw new InvalidOperationException("The product has active subscriptions; cancel them before taking it off sale.");
        _db.EcProductPriceQuantityIntervals.RemoveRange(_db.EcProductPriceQuantityIntervals.Where(i => priceIds.Contains(i.PriceId)));
        _db.EcProductPrices.RemoveRange(_db.EcProductPrices.Where(p => p.PlanId == planId));
        _db.EcProducts.Remove(row);
        _db.SaveChanges();
    }

    /// <summary>The product with its current prices; null where the plan is not sold.</summary>
    public Product GetEcProduct(int planId) => ReadProduct(planId, includeArchived: false)!;

    public Product GetEcProductWitArchivedPrices(int planId) => ReadProduct(planId, includeArchived: true)!;

    public ProductPrice[] GetProductPrices(int planId, bool includeArchivedPrices)
    {
        PlanRow(planId);
        return Prices(new[] { planId }, includeArchivedPrices).ToArray();
    }

    public ProductPrice GetProductPrice(int priceid)
    {
        var row = _db.EcProductPrices.FirstOrDefault(p => p.PriceId == priceid) ?? throw new ArgumentException($"Price {priceid} was not found.");
        PlanRow(row.PlanId);
        return Prices(new[] { row.PlanId }, true).First(p => p.PriceId == priceid);
    }

    /// <summary>The products the account sells (its own plans), addons or plans, by their marketplace visibility.</summary>
    public Product[] GetAdminProducts(int userId, bool isAddon, bool? visibleInMarketPlace)
    {
        _security.CheckUserAccess(_db, userId);
        return Products(userId, isAddon, visibleInMarketPlace, onlyAvailable: false);
    }

    /// <summary>What a customer may buy: the available products of the account above it.</summary>
    public Product[] GetCustomerProducts(int userId, bool isAddon, bool? visibleInMarketPlace)
    {
        _security.CheckUserAccess(_db, userId);
        var sellerId = _db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefault();
        return sellerId == null ? Array.Empty<Product>() : Products(sellerId.Value, isAddon, visibleInMarketPlace, onlyAvailable: true);
    }

    private Product[] Products(int sellerId, bool isAddon, bool? visible, bool onlyAvailable)
    {
        var rows = (from plan in _db.HostingPlans
                    join product in _db.EcProducts on plan.PlanID equals product.PlanId
                    where plan.UserID == sellerId && plan.IsAddon == isAddon
                        && (!onlyAvailable || (plan.Available && !plan.Hidden))
                        && (visible == null || product.HideInMarketplace != visible.Value)
                    orderby product.Name
                    select product).ToList();
        var prices = Prices(rows.Select(r => r.PlanId).ToArray(), false).ToLookup(p => p.PlanId);
        return rows.Select(r => ToProduct(r, prices[r.PlanId])).ToArray();
    }

    private Product? ReadProduct(int planId, bool includeArchived)
    {
        PlanRow(planId);
        var row = _db.EcProducts.FirstOrDefault(p => p.PlanId == planId);
        return row == null ? null : ToProduct(row, Prices(new[] { planId }, includeArchived));
    }

    private HostingPlansEntity PlanRow(int planId)
    {
        var plan = _db.HostingPlans.FirstOrDefault(p => p.PlanID == planId) ?? throw new ArgumentException($"Plan {planId} was not found.");
        _security.CheckUserAccess(_db, plan.UserID);
        return plan;
    }

    private void ApplyProduct(EcProductsEntity row, Product p, int sellerId)
    {
        if (string.IsNullOrWhiteSpace(p.Name))
            throw new ArgumentException("The product needs a name.");
        if (p.CategoryId != null && !_db.EcProductCategories.Any(c => c.Id == p.CategoryId && c.UserId == sellerId))
            throw new ArgumentException($"Category {p.CategoryId} was not found.");
        if (p.Cost < 0 || p.SetupFee < 0 || p.DomainTransferFee < 0)
            throw new ArgumentException("A product's cost and fees can't be negative.");
        row.Name = p.Name.Trim();
        row.Description = p.Description;
        row.ProductInfo = p.ProductInfo;
        row.Popular = p.Popular;
        row.ImageId = p.ImageId;
        row.Cost = p.Cost;
        row.SetupFee = p.SetupFee;
        row.DomainTransferFee = p.DomainTransferFee;
        row.CategoryId = p.CategoryId;
        row.TaxCategory = p.TaxCategory;
        row.TaxCategorySetup = p.TaxCategorySetup;
        row.ConnectWiseProductId = p.ConnectWiseProductId;
        row.HideInMarketplace = p.HideInMarketplace;
    }

    /// <summary>
    /// The given prices are the product's: new ones are added, known ones changed, and those left out archived
    /// rather than removed, since subscriptions keep pointing at the price they were sold at.
    /// </summary>
    private void SetPrices(int planId, List<ProductPrice>? prices)
    {
        prices ??= new List<ProductPrice>();
        var rows = _db.EcProductPrices.Where(p => p.PlanId == planId).ToList();
        var now = DateTime.UtcNow;
        foreach (var gone in rows.Where(r => r.ArchivedAt == null && !prices.Any(p => p.PriceId == r.PriceId)))
            gone.ArchivedAt = now;
        foreach (var p in prices)
        {
            if (p.Price < 0 || p.Interval < 0)
                throw new ArgumentException("A price and its interval can't be negative.");
            var row = p.PriceId == 0 ? null : rows.FirstOrDefault(r => r.PriceId == p.PriceId)
                ?? throw new ArgumentException($"Price {p.PriceId} is not one of plan {planId}'s.");
            if (row == null)
                _db.EcProductPrices.Add(row = new EcProductPricesEntity { PlanId = planId });
            row.Name = p.Name?.Trim();
            row.Price = p.Price;
            row.IntervalUnit = (int)(p.IntervalUnit ?? PriceIntervalUnit.Month);
            row.Interval = Math.Max(1, p.Interval);
            row.PricingScheme = (int)(p.PricingScheme ?? PricingScheme.UnitPricing);
            row.ParentPriceId = p.ParentPriceId;
            row.ParentPlanId = p.ParentPlanId;
            row.Disabled = p.Disabled;
            row.Custom = p.Custom;
            row.PrivateDomainPrice = p.PrivateDomainPrice;
            row.ArchivedAt = p.ArchivedAt;
            _db.SaveChanges();
            _db.EcProductPriceQuantityIntervals.RemoveRange(_db.EcProductPriceQuantityIntervals.Where(i => i.PriceId == row.PriceId));
            foreach (var q in p.QuantityIntervals ?? new List<ProductPriceQuantityInterval>())
                _db.EcProductPriceQuantityIntervals.Add(new EcProductPriceQuantityIntervalsEntity
                {
                    PriceId = row.PriceId, StartingQuantity = q.StartingQuantity, EndingQuantity = q.EndingQuantity,
                    Price = q.Price, PrivateDomainPrice = q.PrivateDomainPrice,
                });
        }
    }

    private List<ProductPrice> Prices(int[] planIds, bool includeArchived)
    {
        var rows = _db.EcProductPrices.Where(p => planIds.Contains(p.PlanId) && (includeArchived || p.ArchivedAt == null))
            .OrderBy(p => p.PlanId).ThenBy(p => p.PriceId).ToList();
        var ids = rows.Select(r => r.PriceId).ToList();
        var intervals = _db.EcProductPriceQuantityIntervals.Where(i => ids.Contains(i.PriceId)).ToList().ToLookup(i => i.PriceId);
        var parentIds = rows.Where(r => r.ParentPlanId != null).Select(r => r.ParentPlanId!.Value).Distinct().ToList();
        var parents = _db.HostingPlans.Where(h => parentIds.Contains(h.PlanID)).ToDictionary(h => h.PlanID, h => h.PlanName);
        return rows.Select(r => new ProductPrice
        {
            PriceId = r.PriceId,
            PlanId = r.PlanId,
            Name = r.Name!,
            Price = r.Price,
            IntervalPrice = r.Price,
            IntervalUnit = (PriceIntervalUnit)r.IntervalUnit,
            Interval = r.Interval,
            ArchivedAt = r.ArchivedAt,
            PricingScheme = (PricingScheme)r.PricingScheme,
            ParentPriceId = r.ParentPriceId,
            ParentPlanId = r.ParentPlanId,
            ParentPlanName = r.ParentPlanId is { } pp && parents.TryGetValue(pp, out var n) ? n! : null!,
            Disabled = r.Disabled,
            Custom = r.Custom,
            PrivateDomainPrice = r.PrivateDomainPrice,
            PrivateDomainIntervalPrice = r.PrivateDomainPrice,
            QuantityIntervals = intervals[r.PriceId].OrderBy(i => i.StartingQuantity).Select(i => new ProductPriceQuantityInterval
            {
                IntervalId = i.IntervalId, PriceId = i.PriceId, StartingQuantity = i.StartingQuantity ?? 0, EndingQuantity = i.EndingQuantity ?? 0,
                Price = i.Price, IntervalPrice = i.Price, PrivateDomainPrice = i.PrivateDomainPrice, PrivateDomainIntervalPrice = i.PrivateDomainPrice,
            }).ToList(),
        }).ToList();
    }

    private static Product ToProduct(EcProductsEntity r, IEnumerable<ProductPrice> prices) => new()
    {
        PlanId = r.PlanId,
        Name = r.Name!,
        Description = r.Description!,
        ProductInfo = r.ProductInfo!,
        Popular = r.Popular,
        ImageId = r.ImageId,
        Cost = r.Cost,
        SetupFee = r.SetupFee,
        DomainTransferFee = r.DomainTransferFee,
        CategoryId = r.CategoryId,
        TaxCategory = r.TaxCategory!,
        TaxCategorySetup = r.TaxCategorySetup!,
        ConnectWiseProductId = r.ConnectWiseProductId!,
        HideInMarketplace = r.HideInMarketplace,
        Prices = prices.ToList(),
    };
}
