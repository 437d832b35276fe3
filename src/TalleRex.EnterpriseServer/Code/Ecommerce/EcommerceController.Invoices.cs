using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// Subscriptions and the invoices they raise. A new subscription is charged at once: an invoice for its first period
/// (and the setup fee) with a charge transaction, left unpaid for the full amount; only a payment (through the
/// payment gateway, or recorded offline) settles it.
/// </summary>
public partial class EcommerceController
{
    public void NewSubscription(int userId, int planId, int priceId, ProductOverriddenPrice? overriddenPrice, int? paymentProfileId,
        DateTime nextBillingAt, int packageId, EcAddonInfo[] addons, int? subscriptionId, EcSubscriptionBillingAddress address)
    {
        _security.CheckUserAccess(_db, userId);
        if (packageId > 0 && !_db.Packages.Any(p => p.PackageID == packageId && p.UserID == userId))
            throw new ArgumentException($"Space {packageId} is not one of user {userId}'s.");
        if (paymentProfileId != null && !_db.EcPaymentProfiles.Any(p => p.Id == paymentProfileId && p.UserId == userId && p.ArchivedAt == null))
            throw new ArgumentException($"Payment profile {paymentProfileId} is not one of user {userId}'s.");
        if (subscriptionId != null && !_db.EcSubscriptions.Any(s => s.Id == subscriptionId && s.UserId == userId))
            throw new ArgumentException($"Subscription {subscriptionId} was not found.");
        if (overriddenPrice != null && !_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator sells at an overridden price.");

        var now = DateTime.UtcNow;
        var lines = new List<(EcSubscriptionsEntity Subscription, string Name, decimal Amount, DateTime End)>();
        var main = AddSubscription(userId, planId, priceId, overriddenPrice, paymentProfileId, nextBillingAt, packageId, subscriptionId, null, now, lines);
        foreach (var addon in addons ?? Array.Empty<EcAddonInfo>())
            AddSubscription(userId, addon.PlanId, addon.PriceId, addon.OverridenPrice, paymentProfileId, addon.MinBillingAt ?? main.NextBillingAt,
                packageId, main.Id, null, now, lines, Math.Max(1, addon.Qty));

        if (address != null)
            _db.EcSubscriptionBillingAddresses.Add(new EcSubscriptionBillingAddressesEntity
            {
                UserId = userId, SubscriptionId = main.Id, Street = address.Street, City = address.City, State = address.State,
                Zip = address.Zip, Country = address.Country, Email = address.Email,
            });
        _db.SaveChanges();
        RaiseInvoice(userId, main.Id, lines, now);
        foreach (var added in lines.Select(l => l.Subscription).Distinct())
            SubscriptionLetter(userId, added.Id, added.ParentId == null ? "EcommerceSubscriptionAddedLetter" : "EcommerceAddonAddedLetter",
                added.ParentId == null ? "New subscription" : "New addon");
    }

    public EcInvoiceExtended[] GetSubscriptionNotPaidInvoices(int userId, int subscriptionId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcInvoices.Where(i => i.UserId == userId && i.SubscriptionId == subscriptionId && i.UnpaidAmount > 0)
            .OrderBy(i => i.CreatedAt).ToList()
            .Select(i => new EcInvoiceExtended
            {
                Id = i.Id, UserId = i.UserId, SubscriptionId = i.SubscriptionId, CreatedAt = i.CreatedAt, IsAzure = i.IsAzure,
                Amount = i.Amount, UnpaidAmount = i.UnpaidAmount, Comment = i.Comment, TaxesAmount = i.TaxesAmount,
                Payment = (i.Amount ?? 0) - (i.UnpaidAmount ?? 0),
            }).ToArray();
    }

    /// <summary>The default invoice term's days (0 without one): an invoice is past due from the end of it.</summary>
    private int DefaultTermDays() => _db.EcInvoiceTerms.Where(t => t.IsDefault).Select(t => (int?)t.TermDays).FirstOrDefault() ?? 0;

    /// <summary>Unpaid invoices whose term ran out more than the given days ago (the default term where none is set).</summary>
    public IEnumerable<EcInvoice> GetPastDueInvoices(int daysPastDue)
    {
        DemandAdministrator();
        var before = DateTime.UtcNow.AddDays(-(DefaultTermDays() + Math.Max(0, daysPastDue)));
        return _db.EcInvoices.Where(i => i.UnpaidAmount > 0 && i.CreatedAt < before).OrderBy(i => i.CreatedAt).ToList()
            .Select(i => new EcInvoice
            {
                Id = i.Id, UserId = i.UserId, SubscriptionId = i.SubscriptionId, CreatedAt = i.CreatedAt, IsAzure = i.IsAzure,
                Amount = i.Amount, UnpaidAmount = i.UnpaidAmount, Comment = i.Comment, TaxesAmount = i.TaxesAmount,
                Payment = (i.Amount ?? 0) - (i.UnpaidAmount ?? 0),
            }).ToList();
    }

    /// <summary>What the customer owes: the unpaid part of its invoices.</summary>
    public decimal GetCurrentBalanceForUser(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcInvoices.Where(i => i.UserId == userId && i.UnpaidAmount != null).Select(i => i.UnpaidAmount!.Value).ToList().Sum();
    }

    private EcSubscriptionsEntity AddSubscription(int userId, int planId, int priceId, ProductOverriddenPrice? overridden, int? paymentProfileId,
        DateTime nextBillingAt, int packageId, int? parentId, int? packageAddonId, DateTime now,
        List<(EcSubscriptionsEntity, string, decimal, DateTime)> lines, int quantity = 1)
    {
        var product = _db.EcProducts.FirstOrDefault(p => p.PlanId == planId) ?? throw new ArgumentException($"Plan {planId} is not sold.");
        var sellerId = _db.HostingPlans.Where(h => h.PlanID == planId).Select(h => h.UserID).First();
        var buyerOwner = _db.Users.Where(u => u.UserID == userId).Select(u => u.OwnerID).FirstOrDefault();
        if (sellerId != buyerOwner && !_security.IsAdministrator)
            throw new UnauthorizedAccessException($"Plan {planId} is not sold to user {userId}.");
        var price = _db.EcProductPrices.FirstOrDefault(p => p.PriceId == priceId && p.PlanId == planId && p.ArchivedAt == null && !p.Disabled)
            ?? throw new ArgumentException($"Price {priceId} is not on sale for plan {planId}.");

        var period = Period(price, now);
        var row = new EcSubscriptionsEntity
        {
            Id = NextSubscriptionId(),
            UserId = userId,
            PackageId = packageId > 0 ? packageId : null,
            PackageAddonId = packageAddonId,
            ParentId = parentId,
            PriceId = price.PriceId,
            PaymentProfileId = paymentProfileId,
            CreatedAt = now,
            NextBillingAt = nextBillingAt > now ? nextBillingAt : period,
            IsNew = true,
        };
        _db.EcSubscriptions.Add(row);
        _db.SaveChanges();

        var unit = overridden?.Price ?? UnitPrice(price, quantity);
        var setup = overridden?.SetupFee ?? product.SetupFee ?? 0m;
        if (overridden != null)
        {
            AddOverride(row, ProductPriceValueType.Price, overridden.Price, now);
            AddOverride(row, ProductPriceValueType.SetupFee, overridden.SetupFee, now);
        }
        var name = string.IsNullOrEmpty(price.Name) ? product.Name! : $"{product.Name} ({price.Name})";
        lines.Add((row, quantity > 1 ? $"{name} x {quantity}" : name, unit * quantity, row.NextBillingAt));
        if (setup > 0)
            lines.Add((row, $"{product.Name} setup fee", setup, now));
        return row;
    }

    private void AddOverride(EcSubscriptionsEntity s, ProductPriceValueType type, decimal? value, DateTime now)
    {
        if (value == null)
            return;
        // The key is (UserId, Id): the user's next number, counting the rows added and not saved yet.
        var id = Math.Max(_db.EcSubscriptionOverriddenPrice.Where(o => o.UserId == s.UserId).Max(o => (int?)o.Id) ?? 0,
            _db.EcSubscriptionOverriddenPrice.Local.Where(o => o.UserId == s.UserId).Max(o => (int?)o.Id) ?? 0) + 1;
        _db.EcSubscriptionOverriddenPrice.Add(new EcSubscriptionOverriddenPriceEntity
        {
            Id = id, UserId = s.UserId, SubscriptionId = s.Id, CreatedByUserId = _security.EffectiveUserId, CreatedOn = now, Price = value, ValueType = (int)type,
        });
    }

    /// <summary>One invoice for the lines, with a charge transaction per subscription that moves its balance by what it owes.</summary>
    private EcInvoicesEntity RaiseInvoice(int userId, int subscriptionId, List<(EcSubscriptionsEntity Subscription, string Name, decimal Amount, DateTime End)> lines, DateTime now)
    {
        var total = lines.Sum(l => l.Amount);
        var invoice = new EcInvoicesEntity
        {
            Id = (_db.EcInvoices.Max(i => (int?)i.Id) ?? 0) + 1,
            UserId = userId,
            SubscriptionId = subscriptionId,
            CreatedAt = now,
            InvoiceDate = now,
            Amount = total,
            UnpaidAmount = total,
            TaxesAmount = 0,
            Comment = "",
        };
        _db.EcInvoices.Add(invoice);
        var nextItem = (_db.EcInvoiceItems.Max(i => (int?)i.Id) ?? 0) + 1;
        var nextTransaction = (_db.EcTransactions.Max(t => (int?)t.Id) ?? 0) + 1;
        foreach (var group in lines.GroupBy(l => l.Subscription.Id))
        {
            var amount = group.Sum(l => l.Amount);
            var start = Balance(userId, group.Key);
            var transaction = new EcTransactionsEntity
            {
                Id = nextTransaction++,
                UserId = userId,
                SubscriptionId = group.Key,
                Amount = amount,
                TransactionType = (int)EsTransactionType.Charge,
                CreatedAt = now,
                InvoiceDate = now,
                StartBalance = start,
                EndBalance = start + amount,
                Comment = $"Invoice {invoice.Id}",
            };
            _db.EcTransactions.Add(transaction);
            foreach (var line in group)
                _db.EcInvoiceItems.Add(new EcInvoiceItemsEntity
                {
                    Id = nextItem++, UserId = userId, InvoiceId = invoice.Id, TransactionId = transaction.Id, Quantity = 1,
                    Name = line.Name, Description = line.Name, Amount = line.Amount, StartDateTime = now, EndDateTime = line.End,
                    TaxCode = "",
                });
        }
        _db.SaveChanges();
        var items = string.Join("\r\n", lines.Select(l => $"{l.Name}: {l.Amount:0.00}"));
        CustomerLetter(_db, _system, userId, "SettingsEcommerceEmailTemplateInvoices", $"Invoice {invoice.Id}: {total:0.00}", $"Invoice {invoice.Id}: {total:0.00}\r\n{items}",
            new Dictionary<string, string?>
            {
                ["InvoiceId"] = invoice.Id.ToString(global::System.Globalization.CultureInfo.InvariantCulture), ["Amount"] = total.ToString("0.00", global::System.Globalization.CultureInfo.InvariantCulture),
                ["Items"] = global::System.Net.WebUtility.HtmlEncode(items).Replace("\r\n", "<br/>"),
            });
        return invoice;
    }

    /// <summary>What a subscription owes after its last transaction (charges raise it, payments and credits lower it).</summary>
    private decimal Balance(int userId, int subscriptionId) =>
        _db.EcTransactions.Where(t => t.UserId == userId && t.SubscriptionId == subscriptionId)
            .OrderByDescending(t => t.CreatedAt).ThenByDescending(t => t.Id).Select(t => (decimal?)t.EndBalance).FirstOrDefault() ?? 0m;

    /// <summary>The price of a unit at the quantity bought, by the price's scheme and quantity intervals.</summary>
    private decimal UnitPrice(EcProductPricesEntity price, int quantity)
    {
        var intervals = _db.EcProductPriceQuantityIntervals.Where(i => i.PriceId == price.PriceId).ToList();
        var match = intervals.FirstOrDefault(i => (i.StartingQuantity ?? 0) <= quantity && (i.EndingQuantity == null || i.EndingQuantity == 0 || quantity <= i.EndingQuantity));
        return (PricingScheme)price.PricingScheme switch
        {
            PricingScheme.Volume when match != null => match.Price,
            PricingScheme.Stairstep when match != null => match.Price / quantity,
            PricingScheme.Tiered when intervals.Count > 0 => intervals.OrderBy(i => i.StartingQuantity ?? 0)
                .Sum(i => Math.Max(0, Math.Min(quantity, i.EndingQuantity is > 0 ? i.EndingQuantity.Value : quantity) - Math.Max(0, (i.StartingQuantity ?? 1) - 1)) * i.Price) / quantity,
            _ => price.Price ?? 0m,
        };
    }

    /// <summary>The end of the first billing period of a price started now.</summary>
    private static DateTime Period(EcProductPricesEntity price, DateTime from) => (PriceIntervalUnit)price.IntervalUnit switch
    {
        PriceIntervalUnit.Day => from.AddDays(Math.Max(1, price.Interval)),
        PriceIntervalUnit.Year => from.AddYears(Math.Max(1, price.Interval)),
        _ => from.AddMonths(Math.Max(1, price.Interval)),
    };

    private int NextSubscriptionId() => (_db.EcSubscriptions.Max(s => (int?)s.Id) ?? 0) + 1;
}
