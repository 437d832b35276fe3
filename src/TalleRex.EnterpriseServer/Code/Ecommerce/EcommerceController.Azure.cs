using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

namespace TalleRex.EnterpriseServer.Code.Ecommerce;

/// <summary>
/// Azure billed through a subscription: the Azure plans of the organizations in the subscription's space, their
/// entitlements at the partner (read and cancelled through the space's Microsoft Online provider), and the date from
/// which each organization's Azure usage is billed (kept among the organization item's properties).
/// </summary>
public partial class EcommerceController
{
    private const string AzureBillingStartProperty = "AzureBillingStartDate";
    private const string AuditSource = "ECOMMERCE";

    /// <summary>From the organizations' stored plan state, without asking the partner.</summary>
    public bool HasActiveAzureForSubscription(int userId, int id) =>
        AzurePlans(SubscriptionSpace(userId, id)).Any(p => p.Settings.OrganizationAzureSettings!.MosSubscriptionState
            is MosSubscriptionState.Active or MosSubscriptionState.Enabled or MosSubscriptionState.Warning);

    /// <summary>The entitlements the partner reports active (or changing) in the space's organizations' Azure plans.</summary>
    public LiveAzureEntitlement[] GetLiveAzureForSubscription(int userId, int id)
    {
        var packageId = SubscriptionSpace(userId, id);
        var live = new List<LiveAzureEntitlement>();
        foreach (var (item, settings) in AzurePlans(packageId))
        {
            var planId = settings.OrganizationAzureSettings!.AzurePlanId;
            var entitlements = MsoProxy(packageId).GetAzurePlanSubscriptionsFullInfo(settings.TenantId!.Value.ToString(), planId) ?? [];
            live.AddRange(entitlements.Where(e => e.Status is SubscriptionStatus.Active or SubscriptionStatus.Updating).Select(e => new LiveAzureEntitlement
            {
                OrganizationId = item.ItemID, OrganizationName = item.ItemName!, AzurePlanId = planId, EntitlementId = e.Id,
                FriendlyName = e.FriendlyName, StatusStr = string.IsNullOrEmpty(e.StatusStr) ? e.Status.ToString() : e.StatusStr,
            }));
        }
        return live.ToArray();
    }

    /// <summary>
    /// The live entitlements are cancelled at the partner first (now, even where the subscription ends with its period),
    /// so a failure there leaves the subscription as it was; then the subscription is cancelled.
    /// </summary>
    public void CancelEcSubscriptionWithAzureRemoval(int userId, int id, bool atEndOfPeriod, bool immediatly)
    {
        var packageId = SubscriptionSpace(userId, id);
        var tenants = AzurePlans(packageId).ToDictionary(p => p.Item.ItemID, p => p.Settings.TenantId!.Value.ToString());
        foreach (var e in GetLiveAzureForSubscription(userId, id))
        {
            MsoProxy(packageId).CancelAzurePlanEntitlement(tenants[e.OrganizationId], e.AzurePlanId, e.EntitlementId);
            _tasks?.WriteInfo(AuditSource, "CANCEL_AZURE_ENTITLEMENT", e.OrganizationName, $"Subscription: {id}, Entitlement: {e.EntitlementId}");
        }
        CancelEcSubscription(userId, id, atEndOfPeriod, immediatly);
    }

    public EcAzureBillingStartDate[] GetAzureBillingStartDates(int userId, int packageId)
    {
        _security.CheckUserAccess(_db, userId);
        if (!_db.Packages.Any(p => p.PackageID == packageId && p.UserID == userId))
            throw new ArgumentException($"Space {packageId} is not one of user {userId}'s.");
        var invoiced = LastAzureInvoice(userId, packageId) != null;
        var orgs = Organizations(packageId);
        var ids = orgs.Select(o => o.ItemID).ToList();
        var dates = _db.ServiceItemProperties.Where(p => ids.Contains(p.ItemID) && p.PropertyName == AzureBillingStartProperty)
            .ToDictionary(p => p.ItemID, p => p.PropertyValue);
        return orgs.Select(o => new EcAzureBillingStartDate
        {
            OrganizationItemId = o.ItemID, OrganizationName = o.ItemName!, HasAzureInvoices = invoiced,
            StartDate = dates.TryGetValue(o.ItemID, out var v) && DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : null,
        }).ToArray();
    }

    /// <summary>
    /// The seller moves the date, with a reason kept in the audit log. Usage already invoiced stays billed: a date
    /// before the last Azure invoice of the space is refused.
    /// </summary>
    public void SetAzureBillingStartDate(int userId, int itemId, DateTime startDate, string reason)
    {
        DemandSeller(userId);
        if (string.IsNullOrWhiteSpace(reason))
            throw new ArgumentException("Give the reason for the new Azure billing start date.");
        var item = _db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID)
            && _db.Packages.Any(p => p.PackageID == i.PackageID && p.UserID == userId))
            ?? throw new ArgumentException($"Organization {itemId} is not one of user {userId}'s.");
        var last = LastAzureInvoice(userId, item.PackageID ?? 0);
        if (last != null && startDate.Date < last.Value.Date)
            throw new InvalidOperationException($"Azure usage is invoiced up to {last.Value:yyyy-MM-dd}; the billing start can't move before it.");
        var value = startDate.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        var row = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == itemId && p.PropertyName == AzureBillingStartProperty);
        if (row == null)
            _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = AzureBillingStartProperty, PropertyValue = value });
        else
            row.PropertyValue = value;
        _db.SaveChanges();
        _tasks?.WriteInfo(AuditSource, "SET_AZURE_BILLING_START_DATE", item.ItemName!, $"Date: {value}, Reason: {reason.Trim()}");
    }

    /// <summary>The space the subscription (or, for an addon, its parent) bills.</summary>
    private int SubscriptionSpace(int userId, int id)
    {
        var row = SubscriptionRow(userId, id);
        var packageId = row.PackageId ?? (row.ParentId == null ? null : _db.EcSubscriptions.Where(s => s.UserId == userId && s.Id == row.ParentId).Select(s => s.PackageId).FirstOrDefault());
        return packageId ?? 0;
    }

    private List<ServiceItemsEntity> Organizations(int packageId) =>
        _db.ServiceItems.Where(i => i.PackageID == packageId && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID)).OrderBy(i => i.ItemName).ToList();

    private IEnumerable<(ServiceItemsEntity Item, TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings Settings)> AzurePlans(int packageId)
    {
        if (packageId == 0)
            yield break;
        var organizations = _organizations ?? throw new InvalidOperationException("The organizations service is not available.");
        foreach (var item in Organizations(packageId))
        {
            var settings = organizations.GetOrganizationO365Settings(item.ItemID);
            if (settings?.TenantId != null && !string.IsNullOrEmpty(settings.OrganizationAzureSettings?.AzurePlanId))
                yield return (item, settings);
        }
    }

    private MicrosoftOnlineServicesProxy MsoProxy(int packageId) =>
        ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineServicesProxy>(_db, packageId, ResourceGroups.MicrosoftOnlineServices);

    private DateTime? LastAzureInvoice(int userId, int packageId)
    {
        var subscriptions = _db.EcSubscriptions.Where(s => s.UserId == userId && s.PackageId == packageId).Select(s => s.Id).ToList();
        return _db.EcInvoices.Where(i => i.UserId == userId && i.IsAzure && i.SubscriptionId != null && subscriptions.Contains(i.SubscriptionId.Value))
            .Max(i => (DateTime?)i.CreatedAt);
    }

    /// <summary>
    /// The Azure invoices of the month: each organization with an Azure plan (the one given, else all) whose space a
    /// subscription bills gets a line of its Azure use of the month (the plan utilization records kept) on an Azure
    /// invoice of that subscription, one invoice a subscription; a subscription already invoiced for the month, or with
    /// no use, is left. Gives the invoices made: the customer, the invoice, the organizations and the amount.
    /// </summary>
    public List<(int UserId, int InvoiceId, string Organizations, decimal Amount)> CreateAzureInvoices(int itemId, DateTime month)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator raises the Azure invoices.");
        var (from, to) = (new DateTime(month.Year, month.Month, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(month.Year, month.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1));
        var comment = $"Azure {from:yyyy-MM}";
        var made = new List<(int, int, string, decimal)>();
        var spaces = _db.ServiceItems.Where(i => (itemId == 0 || i.ItemID == itemId) && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID))
            .Select(i => i.PackageID ?? 0).Distinct().ToList();
        foreach (var packageId in spaces)
        {
            var subscription = _db.EcSubscriptions.Where(s => s.PackageId == packageId && s.ParentId == null && s.CanceledAt == null && s.ArchivedAt == null)
                .OrderBy(s => s.Id).FirstOrDefault();
            if (subscription == null || _db.EcInvoices.Any(i => i.UserId == subscription.UserId && i.SubscriptionId == subscription.Id && i.IsAzure && i.Comment == comment))
                continue;
            var lines = new List<(EcSubscriptionsEntity Subscription, string Name, decimal Amount, DateTime End)>();
            foreach (var (item, _) in AzurePlans(packageId).Where(p => itemId == 0 || p.Item.ItemID == itemId))
            {
                var cost = (decimal)_db.AzurePlanUtilizationRecords.Where(r => r.ItemId == item.ItemID && r.UsageDate >= from && r.UsageDate < to).Select(r => r.Cost).AsEnumerable().Sum();
                if (cost > 0)
                    lines.Add((subscription, $"Azure usage of {item.ItemName} {from:yyyy-MM}", Math.Round(cost, 2), to));
            }
            if (lines.Count == 0)
                continue;
            var invoice = RaiseInvoice(subscription.UserId, subscription.Id, lines, DateTime.UtcNow);
            invoice.IsAzure = true;
            invoice.Comment = comment;
            _db.AzureEcInvoices.Add(new AzureEcInvoicesEntity { UserId = subscription.UserId, InvoiceId = invoice.Id });
            _db.SaveChanges();
            _tasks?.WriteInfo(AuditSource, "CREATE_AZURE_INVOICE", string.Join(", ", lines.Select(l => l.Name)), $"Invoice: {invoice.Id}, Amount: {invoice.Amount}");
            made.Add((subscription.UserId, invoice.Id, string.Join(", ", lines.Select(l => l.Name)), invoice.Amount ?? 0));
        }
        return made;
    }
}
