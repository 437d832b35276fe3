using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// A customer's subscriptions: reading them, their billing address and overridden prices, changes of quantity and
/// price, cancelling and reactivating. A change that costs more raises an invoice left unpaid, as a new one does.
/// The customer is told of a new subscription or addon, a cancellation, a new price and each invoice (<see cref="CustomerLetter"/>).
/// </summary>
public partial class EcommerceController
{
    private readonly IPackageController? _packages;
    private readonly IOrganizationController? _organizations;
    private readonly ITaskManager? _tasks;
    private readonly ISystemController? _system;

    public EcommerceController(EnterpriseServerContext db, SecurityContext security, IPackageController packages, IOrganizationController organizations,
        ITaskManager tasks, IBillingHosts billing, ISystemController system) : this(db, security, billing)
    {
        _packages = packages;
        _organizations = organizations;
        _tasks = tasks;
        _system = system;
    }

    /// <summary>
    /// The store's letter to the customer from the mail template of the name that its owners set ([Username],
    /// [FullName] and the values given, which the caller encodes), else the subject and text; a customer without an
    /// address gets none.
    /// </summary>
    internal static void CustomerLetter(EnterpriseServerContext db, ISystemController? system, int userId, string template, string subject, string text,
        Dictionary<string, string?> values)
    {
        var user = db.Users.Where(u => u.UserID == userId).Select(u => new { u.Username, u.Email, u.FirstName, u.LastName }).FirstOrDefault();
        if (system == null || string.IsNullOrWhiteSpace(user?.Email))
            return;
        values["Username"] = WebUtility.HtmlEncode(user.Username);
        values["FullName"] = WebUtility.HtmlEncode($"{user.FirstName} {user.LastName}".Trim());
        MailTemplateLetters.Send(db, system, userId, template, user.Email, values, subject, text, false);
    }

    private void SubscriptionLetter(int userId, int id, string template, string subject)
    {
        var caption = GetEcSubscriptionCaption(userId, id);
        CustomerLetter(_db, _system, userId, template, $"{subject}: {caption}", $"{subject}: {caption}.",
            new Dictionary<string, string?> { ["SubscriptionId"] = id.ToString(global::System.Globalization.CultureInfo.InvariantCulture), ["Subscription"] = WebUtility.HtmlEncode(caption) });
    }

    public DataTable GetSubscriptionsDataSource(int userId, int? parentId, bool canceled)
    {
        _security.CheckUserAccess(_db, userId);
        var rows = _db.EcSubscriptions.Where(s => s.UserId == userId && s.ParentId == parentId && s.ArchivedAt == null
            && (canceled ? s.CanceledAt != null : s.CanceledAt == null)).OrderBy(s => s.Id).ToList();
        var table = new DataTable("Subscriptions");
        foreach (var (name, type) in new[] { ("Id", typeof(int)), ("UserId", typeof(int)), ("ParentId", typeof(int)), ("PackageId", typeof(int)),
            ("PackageAddonId", typeof(int)), ("PlanId", typeof(int)), ("PriceId", typeof(int)), ("Product", typeof(string)),
            ("Term", typeof(string)), ("Price", typeof(decimal)), ("Quantity", typeof(int)), ("PaymentProfileId", typeof(int)),
            ("CreatedAt", typeof(DateTime)), ("NextBillingAt", typeof(DateTime)), ("CancelledAt", typeof(DateTime)),
            ("CancelAtEndOfPeriod", typeof(bool)), ("Balance", typeof(decimal)), ("CustomerPo", typeof(string)) })
            table.Columns.Add(name, type);
        foreach (var s in rows)
        {
            var price = _db.EcProductPrices.First(p => p.PriceId == s.PriceId);
            var product = _db.EcProducts.FirstOrDefault(p => p.PlanId == price.PlanId);
            table.Rows.Add(s.Id, s.UserId, (object?)s.ParentId ?? DBNull.Value, (object?)s.PackageId ?? DBNull.Value, (object?)s.PackageAddonId ?? DBNull.Value,
                price.PlanId, price.PriceId, product?.Name ?? "", price.Name ?? "", UnitPrice(price, Quantity(s)), Quantity(s),
                (object?)s.PaymentProfileId ?? DBNull.Value, s.CreatedAt, s.NextBillingAt, (object?)s.CanceledAt ?? DBNull.Value,
                s.CancelAtEndOfPeriod, Balance(userId, s.Id), s.CustomerPo ?? "");
        }
        return table;
    }

    public Subscription GetEcSubscription(int userId, int id) => ToSubscription(SubscriptionRow(userId, id));

    public Subscription[] GetEcSubscriptionsByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcSubscriptions.Where(s => s.UserId == userId && s.ArchivedAt == null).OrderBy(s => s.Id).ToList().Select(ToSubscription).ToArray();
    }

    public Subscription[] GetEcSubscriptionAddons(int userId, int parentId)
    {
        SubscriptionRow(userId, parentId);
        return _db.EcSubscriptions.Where(s => s.UserId == userId && s.ParentId == parentId && s.ArchivedAt == null).OrderBy(s => s.Id).ToList().Select(ToSubscription).ToArray();
    }

    /// <summary>The space's own subscription (not an addon's), live ones first.</summary>
    public int? GetEcSubscriptionIdByPackageId(int packageId)
    {
        var userId = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault();
        if (userId == null)
            return null;
        _security.CheckUserAccess(_db, userId.Value);
        return _db.EcSubscriptions.Where(s => s.PackageId == packageId && s.ParentId == null && s.PackageAddonId == null && s.ArchivedAt == null)
            .OrderBy(s => s.CanceledAt != null).ThenByDescending(s => s.Id).Select(s => (int?)s.Id).FirstOrDefault();
    }

    public string GetEcSubscriptionCaption(int userId, int id)
    {
        var s = SubscriptionRow(userId, id);
        var price = _db.EcProductPrices.First(p => p.PriceId == s.PriceId);
        var product = _db.EcProducts.Where(p => p.PlanId == price.PlanId).Select(p => p.Name).FirstOrDefault() ?? "";
        var space = s.PackageId == null ? null : _db.Packages.Where(p => p.PackageID == s.PackageId).Select(p => p.PackageName).FirstOrDefault();
        return $"#{s.Id} {product}{(string.IsNullOrEmpty(price.Name) ? "" : $" ({price.Name})")}{(string.IsNullOrEmpty(space) ? "" : $" - {space}")}";
    }

    /// <summary>The user's spaces of the plan that no live subscription bills yet, to attach one to.</summary>
    public PackageInfo[] GetPackagesWithoutSubscriptions(int userId, int planid)
    {
        _security.CheckUserAccess(_db, userId);
        var billed = _db.EcSubscriptions.Where(s => s.UserId == userId && s.PackageId != null && s.PackageAddonId == null && s.ArchivedAt == null && s.CanceledAt == null)
            .Select(s => s.PackageId!.Value).ToList();
        var ids = _db.Packages.Where(p => p.UserID == userId && p.PlanID == planid && !billed.Contains(p.PackageID)).Select(p => p.PackageID).ToArray();
        return Packages().GetPackagesByIds(ids);
    }

    public PackageAddonInfo[] GetPackageAddonsWithoutSubscriptions(int packageId, int planId) => PackageAddons(packageId, planId, false);

    public PackageAddonInfo[] GetPackageAddonsWithSubscriptions(int packageId, int planId) => PackageAddons(packageId, planId, true);

    private PackageAddonInfo[] PackageAddons(int packageId, int planId, bool billed)
    {
        var ids = _db.EcSubscriptions.Where(s => s.PackageId == packageId && s.PackageAddonId != null && s.ArchivedAt == null && s.CanceledAt == null)
            .Select(s => s.PackageAddonId!.Value).ToList();
        return Packages().GetPackageAddonsArray(packageId).Where(a => a.PlanId == planId && ids.Contains(a.PackageAddonId ?? 0) == billed).ToArray();
    }

    private IPackageController Packages() => _packages ?? throw new InvalidOperationException("The package service is not available.");

    /// <summary>Archived, not removed, so its invoices and transactions keep their subscription; addons go with it.</summary>
    public void DeleteEcSubscription(int userId, int id)
    {
        DemandSeller(userId);
        var row = SubscriptionRow(userId, id);
        var now = DateTime.UtcNow;
        foreach (var s in _db.EcSubscriptions.Where(s => s.UserId == userId && (s.Id == id || s.ParentId == id) && s.ArchivedAt == null))
        {
            s.ArchivedAt = now;
            s.CanceledAt ??= now;
        }
        _db.SaveChanges();
    }

    /// <summary>
    /// Changes the payment profile, purchase order, price and (for an addon) quantity. The customer may change the
    /// payment profile and order number; the price, billing date and quantity are the seller's. A rise is invoiced.
    /// </summary>
    public void UpdateEcSubscription(Subscription subscription, int? quantity)
    {
        var row = SubscriptionRow(subscription.UserId, subscription.Id);
        if (subscription.PaymentProfileId != null && subscription.PaymentProfileId != row.PaymentProfileId)
            PaymentProfileRow(row.UserId, subscription.PaymentProfileId.Value);
        var surcharge = GetSubscriptionSurcharge(subscription, quantity);
        var sellerChange = subscription.PriceId != row.PriceId || subscription.NextBillingAt != row.NextBillingAt
            || (quantity != null && quantity != Quantity(row));
        if (sellerChange)
            DemandSeller(row.UserId);
        if (quantity != null && quantity != Quantity(row))
        {
            if (!AllowChangeQuantity(row.UserId, row.Id) || quantity < 1)
                throw new InvalidOperationException("The quantity of this subscription can't be changed.");
            _db.PackageAddons.First(a => a.PackageAddonID == row.PackageAddonId).Quantity = quantity.Value;
        }
        var termChanged = subscription.PriceId != row.PriceId;
        if (termChanged)
            row.PriceId = SamePlanPrice(row, subscription.PriceId).PriceId;
        row.PaymentProfileId = subscription.PaymentProfileId;
        row.CustomerPo = subscription.CustomerPo;
        if (subscription.NextBillingAt != default)
            row.NextBillingAt = subscription.NextBillingAt;
        _db.SaveChanges();
        if (termChanged)
            SubscriptionLetter(row.UserId, row.Id, "EcommerceTermChangedLetter", "Subscription term changed");
        if (surcharge > 0)
            RaiseInvoice(row.UserId, row.ParentId ?? row.Id, new() { (row, $"{GetEcSubscriptionCaption(row.UserId, row.Id)} change", surcharge, row.NextBillingAt) }, DateTime.UtcNow);
    }

    public decimal GetSubscriptionBalance(int userId, int id)
    {
        SubscriptionRow(userId, id);
        return Balance(userId, id);
    }

    /// <summary>What was paid for the subscription less refunds; whole takes its addons in.</summary>
    public decimal GetSubscriptionRevenue(int userId, int id, bool whole)
    {
        SubscriptionRow(userId, id);
        var ids = whole ? _db.EcSubscriptions.Where(s => s.UserId == userId && (s.Id == id || s.ParentId == id)).Select(s => s.Id).ToList() : new List<int> { id };
        var paid = PaymentTypes.Select(t => (int)t).ToList();
        var rows = _db.EcTransactions.Where(t => t.UserId == userId && ids.Contains(t.SubscriptionId)).Select(t => new { t.TransactionType, t.Amount }).ToList();
        return rows.Where(t => paid.Contains(t.TransactionType)).Sum(t => t.Amount) - rows.Where(t => t.TransactionType == (int)EsTransactionType.Refund).Sum(t => t.Amount);
    }

    /// <summary>The part of the new price's period left until the chosen billing date, at the subscription's quantity.</summary>
    public decimal GetReactivationSurcharge(int userId, int subscriptionId, int priceId, DateTime nextBillingAt)
    {
        var row = SubscriptionRow(userId, subscriptionId);
        var price = SamePlanPrice(row, priceId);
        return Prorated(price, Quantity(row), DateTime.UtcNow, nextBillingAt);
    }

    /// <summary>What a change of price or quantity costs for the rest of the current period (never below zero).</summary>
    public decimal GetSubscriptionSurcharge(Subscription subscription, int? quantity)
    {
        var row = SubscriptionRow(subscription.UserId, subscription.Id);
        var oldPrice = _db.EcProductPrices.First(p => p.PriceId == row.PriceId);
        var newPrice = subscription.PriceId == row.PriceId ? oldPrice : SamePlanPrice(row, subscription.PriceId);
        var oldQty = Quantity(row);
        var newQty = quantity ?? oldQty;
        var now = DateTime.UtcNow;
        var diff = Prorated(newPrice, newQty, now, row.NextBillingAt) - Prorated(oldPrice, oldQty, now, row.NextBillingAt);
        return Math.Max(0, diff);
    }

    /// <summary>
    /// At the end of the period the subscription only stops renewing; otherwise it ends now (with its addons).
    /// </summary>
    public void CancelEcSubscription(int userId, int id, bool atEndOfPeriod, bool immediatly)
    {
        var row = SubscriptionRow(userId, id);
        if (row.CanceledAt != null)
            throw new InvalidOperationException($"Subscription {id} is canceled already.");
        var now = DateTime.UtcNow;
        if (atEndOfPeriod && !immediatly)
        {
            row.CancelAtEndOfPeriod = true;
            _db.SaveChanges();
            SubscriptionLetter(userId, id, "EcommerceSubscriptionCancelledLetter", "Subscription cancelled at the end of its period");
            return;
        }
        foreach (var s in _db.EcSubscriptions.Where(s => s.UserId == userId && (s.Id == id || s.ParentId == id) && s.CanceledAt == null))
        {
            s.CanceledAt = now;
            s.CancelAtEndOfPeriod = false;
        }
        _db.SaveChanges();
        SubscriptionLetter(userId, id, "EcommerceSubscriptionCancelledLetter", "Subscription cancelled");
    }

    /// <summary>Back on a price of the same plan, billed from now to the chosen date: that part is invoiced, unpaid.</summary>
    public void ReactivateEcSubscription(int userId, int id, int priceId, int paymentProfileId, int? quantity, DateTime nextBillingAt)
    {
        var row = SubscriptionRow(userId, id);
        if (row.CanceledAt == null && !row.CancelAtEndOfPeriod)
            throw new InvalidOperationException($"Subscription {id} is not canceled.");
        PaymentProfileRow(userId, paymentProfileId);
        var now = DateTime.UtcNow;
        if (nextBillingAt <= now)
            throw new ArgumentException("The next billing date must be in the future.");
        var price = SamePlanPrice(row, priceId);
        if (quantity != null && row.PackageAddonId != null)
            _db.PackageAddons.First(a => a.PackageAddonID == row.PackageAddonId).Quantity = Math.Max(1, quantity.Value);
        row.PriceId = price.PriceId;
        row.PaymentProfileId = paymentProfileId;
        row.CanceledAt = null;
        row.CancelAtEndOfPeriod = false;
        row.NextBillingAt = nextBillingAt;
        _db.SaveChanges();
        var amount = Prorated(price, Quantity(row), now, nextBillingAt);
        if (amount > 0)
            RaiseInvoice(userId, row.ParentId ?? row.Id, new() { (row, $"{GetEcSubscriptionCaption(userId, row.Id)} reactivation", amount, nextBillingAt) }, now);
    }

    /// <summary>Quantity changes only for a live addon bought by the unit.</summary>
    public bool AllowChangeQuantity(int userId, int subscriptionId)
    {
        var row = SubscriptionRow(userId, subscriptionId);
        return row.PackageAddonId != null && row.CanceledAt == null && row.ArchivedAt == null;
    }

    /// <summary>Whether all the user's live subscriptions renew on the same day.</summary>
    public bool IsSameBillingDates(int userid)
    {
        _security.CheckUserAccess(_db, userid);
        return _db.EcSubscriptions.Where(s => s.UserId == userid && s.ArchivedAt == null && s.CanceledAt == null)
            .Select(s => s.NextBillingAt).ToList().Select(d => d.Date).Distinct().Count() <= 1;
    }

    public SubscriptionsBriefInfo GetSubscriptionBriefInfo(int userid, int subscriptionId)
    {
        SubscriptionRow(userid, subscriptionId);
        var ids = _db.EcSubscriptions.Where(s => s.UserId == userid && (s.Id == subscriptionId || s.ParentId == subscriptionId)).Select(s => s.Id).ToList();
        return BriefInfo(userid, ids);
    }

    public SubscriptionsBriefInfo GetSubscriptionsBriefInfo(int userid)
    {
        _security.CheckUserAccess(_db, userid);
        return BriefInfo(userid, _db.EcSubscriptions.Where(s => s.UserId == userid).Select(s => s.Id).ToList());
    }

    private SubscriptionsBriefInfo BriefInfo(int userId, List<int> ids)
    {
        var termDays = _db.EcInvoiceTerms.Where(t => t.IsDefault).Select(t => (int?)t.TermDays).FirstOrDefault() ?? 0;
        var dueBefore = DateTime.UtcNow.AddDays(-termDays);
        var open = _db.EcInvoices.Where(i => i.UserId == userId && i.SubscriptionId != null && ids.Contains(i.SubscriptionId.Value) && i.UnpaidAmount > 0)
            .Select(i => new { i.CreatedAt, i.UnpaidAmount }).ToList();
        var live = _db.EcSubscriptions.Where(s => s.UserId == userId && ids.Contains(s.Id) && s.ArchivedAt == null && s.CanceledAt == null).ToList();
        var next = live.Where(s => !s.CancelAtEndOfPeriod).Select(s => (DateTime?)s.NextBillingAt).Min();
        return new SubscriptionsBriefInfo
        {
            CurrentBalance = open.Sum(i => i.UnpaidAmount ?? 0),
            InvoicesAmountPastDue = open.Where(i => i.CreatedAt < dueBefore).Sum(i => i.UnpaidAmount ?? 0),
            OpenInvoices = open.Count,
            HasActiveSubscriptions = live.Count > 0,
            NextBillingDateTime = next ?? default,
            NextBillingAmount = next == null ? 0 : live.Where(s => !s.CancelAtEndOfPeriod && s.NextBillingAt.Date == next.Value.Date)
                .Sum(s => RenewalPrice(s)),
        };
    }

    #region Billing addresses

    public EcSubscriptionBillingAddress GetEcSubscriptionBillingAddress(int userId, int subscriptionId)
    {
        SubscriptionRow(userId, subscriptionId);
        var a = _db.EcSubscriptionBillingAddresses.Where(a => a.UserId == userId && a.SubscriptionId == subscriptionId).OrderByDescending(a => a.Id).FirstOrDefault();
        return a == null ? null! : new EcSubscriptionBillingAddress
        {
            Id = a.Id, UserId = a.UserId, SubscriptionId = a.SubscriptionId, Street = a.Street, City = a.City, State = a.State, Zip = a.Zip, Country = a.Country, Email = a.Email,
        };
    }

    public void CreateEcSubscriptionBillingAddress(EcSubscriptionBillingAddress address)
    {
        SubscriptionRow(address.UserId, address.SubscriptionId);
        if (_db.EcSubscriptionBillingAddresses.Any(a => a.UserId == address.UserId && a.SubscriptionId == address.SubscriptionId))
            throw new InvalidOperationException($"Subscription {address.SubscriptionId} has a billing address already.");
        var row = new EcSubscriptionBillingAddressesEntity
        {
            Id = (_db.EcSubscriptionBillingAddresses.Max(a => (int?)a.Id) ?? 0) + 1, UserId = address.UserId, SubscriptionId = address.SubscriptionId,
        };
        ApplyBillingAddress(row, address);
        _db.EcSubscriptionBillingAddresses.Add(row);
        _db.SaveChanges();
        address.Id = row.Id;
    }

    public void UpdateEcSubscriptionBillingAddress(EcSubscriptionBillingAddress address)
    {
        SubscriptionRow(address.UserId, address.SubscriptionId);
        var row = _db.EcSubscriptionBillingAddresses.FirstOrDefault(a => a.UserId == address.UserId && a.SubscriptionId == address.SubscriptionId)
            ?? throw new ArgumentException($"Subscription {address.SubscriptionId} has no billing address.");
        ApplyBillingAddress(row, address);
        _db.SaveChanges();
    }

    private static void ApplyBillingAddress(EcSubscriptionBillingAddressesEntity row, EcSubscriptionBillingAddress a)
    {
        if (string.IsNullOrWhiteSpace(a.Country) || string.IsNullOrWhiteSpace(a.Zip))
            throw new ArgumentException("A billing address needs a country and a postal code.");
        row.Street = a.Street?.Trim();
        row.City = a.City?.Trim();
        row.State = a.State?.Trim();
        row.Zip = a.Zip.Trim();
        row.Country = a.Country.Trim();
        row.Email = a.Email?.Trim();
    }

    #endregion

    #region Overridden prices

    /// <summary>The latest override of that kind; null where the subscription pays the product's price.</summary>
    public decimal? GetOverriddenPriceValue(int userId, int subscriptionId, ProductPriceValueType valueType)
    {
        SubscriptionRow(userId, subscriptionId);
        return Override(userId, subscriptionId, valueType);
    }

    public ProductOverriddenPrice GetOverriddenPrice(int userId, int subscriptionId)
    {
        SubscriptionRow(userId, subscriptionId);
        return new ProductOverriddenPrice
        {
            Price = Override(userId, subscriptionId, ProductPriceValueType.Price),
            SetupFee = Override(userId, subscriptionId, ProductPriceValueType.SetupFee),
        };
    }

    /// <summary>Every change is a new row (null clears the override), so the history of who set what stays.</summary>
    public void SetOverriddenPriceValue(int userId, int subscriptionId, decimal? price, ProductPriceValueType valueType)
    {
        if (!AllowChangeOverriddenPrice())
            throw new UnauthorizedAccessException("Only an administrator overrides a subscription's price.");
        SubscriptionRow(userId, subscriptionId);
        if (price < 0)
            throw new ArgumentException("An overridden price can't be negative.");
        _db.EcSubscriptionOverriddenPrice.Add(new EcSubscriptionOverriddenPriceEntity
        {
            Id = (_db.EcSubscriptionOverriddenPrice.Max(o => (int?)o.Id) ?? 0) + 1, UserId = userId, SubscriptionId = subscriptionId,
            CreatedByUserId = _security.EffectiveUserId, CreatedOn = DateTime.UtcNow, Price = price, ValueType = (int)valueType,
        });
        _db.SaveChanges();
    }

    public bool AllowChangeOverriddenPrice() => _security.IsAdministrator;

    private decimal? Override(int userId, int subscriptionId, ProductPriceValueType type) =>
        _db.EcSubscriptionOverriddenPrice.Where(o => o.UserId == userId && o.SubscriptionId == subscriptionId && o.ValueType == (int)type)
            .OrderByDescending(o => o.CreatedOn).ThenByDescending(o => o.Id).Select(o => o.Price).FirstOrDefault();

    #endregion

    private static readonly EsTransactionType[] PaymentTypes =
    {
        EsTransactionType.Payment, EsTransactionType.OfflinePayment, EsTransactionType.Check, EsTransactionType.WireTransfer,
        EsTransactionType.AdvancePayment, EsTransactionType.DownPayment, EsTransactionType.FoundationPayment,
    };

    private EcSubscriptionsEntity SubscriptionRow(int userId, int id)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.EcSubscriptions.FirstOrDefault(s => s.UserId == userId && s.Id == id) ?? throw new ArgumentException($"Subscription {id} is not one of user {userId}'s.");
    }

    private EcProductPricesEntity SamePlanPrice(EcSubscriptionsEntity row, int priceId)
    {
        var planId = _db.EcProductPrices.Where(p => p.PriceId == row.PriceId).Select(p => p.PlanId).First();
        return _db.EcProductPrices.FirstOrDefault(p => p.PriceId == priceId && p.PlanId == planId && p.ArchivedAt == null && !p.Disabled)
            ?? throw new ArgumentException($"Price {priceId} is not on sale for the subscription's plan.");
    }

    private int Quantity(EcSubscriptionsEntity s) =>
        s.PackageAddonId == null ? 1 : Math.Max(1, _db.PackageAddons.Where(a => a.PackageAddonID == s.PackageAddonId).Select(a => a.Quantity).FirstOrDefault());

    private decimal RenewalPrice(EcSubscriptionsEntity s)
    {
        var price = _db.EcProductPrices.First(p => p.PriceId == s.PriceId);
        var qty = Quantity(s);
        return (Override(s.UserId, s.Id, ProductPriceValueType.Price) ?? UnitPrice(price, qty)) * qty;
    }

    /// <summary>The price of the quantity over [from, to), as the share of one full period of the price.</summary>
    private decimal Prorated(EcProductPricesEntity price, int quantity, DateTime from, DateTime to)
    {
        if (to <= from)
            return 0;
        var periodDays = (decimal)(Period(price, from) - from).TotalDays;
        var days = (decimal)(to - from).TotalDays;
        return Math.Round(UnitPrice(price, quantity) * quantity * days / periodDays, 2);
    }

    private static Subscription ToSubscription(EcSubscriptionsEntity s) => new()
    {
        Id = s.Id, UserId = s.UserId, ArchivedAt = s.ArchivedAt, CreatedAt = s.CreatedAt, NextBillingAt = s.NextBillingAt, CanceledAt = s.CanceledAt,
        PackageAddonId = s.PackageAddonId, PriceId = s.PriceId, PackageId = s.PackageId, CancelAtEndOfPeriod = s.CancelAtEndOfPeriod,
        ParentId = s.ParentId, PaymentProfileId = s.PaymentProfileId, CustomerPo = s.CustomerPo!,
    };
}
