using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.ResourcesChart;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Azure consumption figures of organizations: burn rate against the budget, per-day and per-resource charts and
/// consumption reports. They are built from the consumption records kept per organization in AzurePlanUtilizationRecords,
/// which the plan utilization records update fills from Partner Center (the other utilization tables and the report
/// caches keep no columns beyond their key).
/// </summary>
public class AzureChartsController : MicrosoftOnlineSatelliteBase, IAzureChartsController
{
    internal const string BillingSettingsName = "AzureBilling";
    internal const string MinBillingDateKey = "MinAzureBillingDate";
    private const string Currency = "USD";

    private readonly Tasks.ITaskManager _taskManager;
    private readonly System.ISystemController _system;

    public AzureChartsController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, System.ISystemController system) : base(db, security, orgs)
    {
        _taskManager = taskManager;
        _system = system;
    }

    /// <summary>A consumption record: one resource's use over a period.</summary>
    private sealed record Usage(DateTime Day, string Category, string Group, string Resource, string Subscription, double Cost);

    /// <summary>The organization's consumption records of the month (all organizations' for 0), as the plan utilization records update keeps them.</summary>
    private List<Usage> Records(int itemId, int year, int month, string[]? resourceGroups, string[]? subscriptions)
    {
        if (itemId > 0)
            OrgItem(itemId);
        else if (!Security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator sees all organizations' consumption.");
        var from = new DateTime(year, month, 1, 0, 0, 0, DateTimeKind.Utc);
        var min = MinBillingDate(itemId);
        var to = from.AddMonths(1);
        IEnumerable<Usage> rows = Db.AzurePlanUtilizationRecords.AsNoTracking().Where(r => (itemId == 0 || r.ItemId == itemId) && r.UsageDate >= from && r.UsageDate < to).AsEnumerable()
            .Select(r => new Usage(r.UsageDate, r.ResourceCategory ?? "", r.ResourceGroup ?? "", r.ResourceName ?? "", r.SubscriptionId ?? "", r.Cost))
            .Where(u => min == null || u.Day >= min);
        if (resourceGroups is { Length: > 0 })
            rows = rows.Where(u => resourceGroups.Contains(u.Group, StringComparer.OrdinalIgnoreCase));
        if (subscriptions is { Length: > 0 })
            rows = rows.Where(u => subscriptions.Contains(u.Subscription, StringComparer.OrdinalIgnoreCase));
        return rows.ToList();
    }

    private DateTime? MinBillingDate(int itemId)
    {
        var packageId = itemId > 0 ? Db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault() : null;
        var value = packageId == null ? null : Db.PackageSettings
            .Where(s => s.PackageID == packageId && s.SettingsName == BillingSettingsName && s.PropertyName == MinBillingDateKey).Select(s => s.PropertyValue).FirstOrDefault();
        return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : null;
    }

    private static void Check(int year, int month, int day = 1)
    {
        if (year < 2000 || month is < 1 or > 12 || day < 1 || day > DateTime.DaysInMonth(year, month))
            throw new ArgumentOutOfRangeException(nameof(year), "The billing period is not a date.");
    }

    /// <summary>Cost up to the day and its straight-line forecast to the month's end, against the organization's budget.</summary>
    public BurnRateData GetAzureBurnRateData(int organizationItemId, int billingYear, int billingMonth, int currentDay, bool isSystemLevelMode, string[] resourceGroups, string[] subscriptions)
    {
        Check(billingYear, billingMonth, currentDay);
        var records = Records(isSystemLevelMode ? 0 : organizationItemId, billingYear, billingMonth, resourceGroups, subscriptions);
        var days = DateTime.DaysInMonth(billingYear, billingMonth);
        var toDate = new List<double>();
        var total = 0.0;
        for (var d = 1; d <= currentDay; d++)
        {
            total += records.Where(r => r.Day.Day == d).Sum(r => r.Cost);
            toDate.Add(Math.Round(total, 2));
        }
        var perDay = currentDay > 0 ? total / currentDay : 0;
        var forecast = Enumerable.Range(1, days).Select(d => d < currentDay ? double.NaN : Math.Round(total + perDay * (d - currentDay), 2)).ToList();
        var budget = organizationItemId > 0 && !isSystemLevelMode ? O365Settings(organizationItemId).OrganizationAzureSettings?.Budget ?? 0 : 0;
        return new BurnRateData
        {
            BillingPeriodStartDate = new DateTime(billingYear, billingMonth, 1),
            Budget = budget,
            SystemwideLimit = budget,
            Currency = Currency,
            MonthToDateValues = toDate,
            ForecastValues = forecast,
            MonthToDateMargins = toDate.Select(_ => 0.0).ToList(),
            ForecastMargins = forecast.Select(_ => 0.0).ToList(),
            ExtCostMargins = toDate.Select(_ => 0.0).ToList(),
            ForecastExtCostMargins = forecast.Select(_ => 0.0).ToList(),
        };
    }

    /// <summary>Cost by category, group and resource (a tree), the selected category opened.</summary>
    public AzureResourcesDataChart GetAzureCostByResourcesData(int organizationItemId, int billingYear, int billingMonth, int currentDay, string resourceCategory,
        string resourceGroup, bool isSystemLevelMode, string[] resourceGroups, string[] subscriptions)
    {
        Check(billingYear, billingMonth, currentDay);
        var records = Records(isSystemLevelMode ? 0 : organizationItemId, billingYear, billingMonth, resourceGroups, subscriptions).Where(r => r.Day.Day <= currentDay).ToList();
        List<ResourcesItemChart> Tree(IEnumerable<Usage> rows) => rows.GroupBy(r => r.Category).Select(c => new ResourcesItemChart
        {
            ResourceCategory = c.Key,
            Value = (decimal)c.Sum(r => r.Cost),
            Items = c.GroupBy(r => r.Group).Select(g => new ResourcesItemChart
            {
                ResourceCategory = c.Key, ResourceGroup = g.Key, Value = (decimal)g.Sum(r => r.Cost),
                Items = g.GroupBy(r => r.Resource).Select(r => new ResourcesItemChart { ResourceCategory = c.Key, ResourceGroup = g.Key, Resource = r.Key, Value = (decimal)r.Sum(x => x.Cost) }).ToList(),
            }).ToList(),
        }).OrderByDescending(i => i.Value).ToList();
        return new AzureResourcesDataChart
        {
            Subscriptions = [],
            Items = records.Select(r => new ResourcesItemChart { ResourceCategory = r.Category, ResourceGroup = r.Group, Resource = r.Resource, Value = (decimal)r.Cost }).ToList(),
            SelectedResourceCategory = resourceCategory,
            ItemQuery = resourceGroup,
            ResourceTreeBase = Tree(records),
            ResourceTreeDetailsBase = Tree(records.Where(r => (string.IsNullOrEmpty(resourceCategory) || r.Category == resourceCategory)
                && (string.IsNullOrEmpty(resourceGroup) || r.Group == resourceGroup))),
        };
    }

    /// <summary>Consumption before the date is not billed for the space.</summary>
    public void SetMinAzureBillingDate(int packageId, DateTime minAzureBillingDate)
    {
        var owner = Db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault()
            ?? throw new InvalidOperationException($"Space {packageId} is not found.");
        if (!Security.IsAdministrator && !(Security.CanAccessUser(Db, owner) && Security.Role != UserRole.User))
            throw new UnauthorizedAccessException($"The signed-in user may not set space {packageId}'s billing.");
        Db.PackageSettings.RemoveRange(Db.PackageSettings.Where(s => s.PackageID == packageId && s.SettingsName == BillingSettingsName && s.PropertyName == MinBillingDateKey));
        Db.PackageSettings.Add(new PackageSettingsEntity
        {
            PackageID = packageId, SettingsName = BillingSettingsName, PropertyName = MinBillingDateKey,
            PropertyValue = minAzureBillingDate.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture),
        });
        Db.SaveChanges();
    }

    public void GenerateConsumptionReportFile(int itemId, int packageId, string directory, string file, int billingYear, int billingMonth, bool isAdminFormat)
    {
        if (string.IsNullOrWhiteSpace(directory) || string.IsNullOrWhiteSpace(file) || Path.GetFileName(file) != file)
            throw new ArgumentException("A directory and a plain file name are required.");
        var data = GenerateConsumptionReportData(itemId, packageId, billingYear, billingMonth, isAdminFormat);
        Directory.CreateDirectory(directory);
        File.WriteAllBytes(Path.Combine(directory, file), data);
    }

    /// <summary>A CSV row per resource and day; the administrator's form adds the margins and price columns.</summary>
    public byte[] GenerateConsumptionReportData(int itemId, int packageId, int billingYear, int billingMonth, bool isAdminFormat)
    {
        Check(billingYear, billingMonth);
        if (packageId > 0 && itemId > 0 && Db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault() != packageId)
            throw new InvalidOperationException($"Organization {itemId} is not in space {packageId}.");
        if (isAdminFormat && !Security.IsAdministrator)
            throw new UnauthorizedAccessException("The administrator's report form is for administrators.");
        return Csv(Records(itemId, billingYear, billingMonth, null, null), isAdminFormat);
    }

    public byte[] GenerateAggregatedConsumptionReportData(int itemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo)
    {
        Check(billingYearFrom, billingMonthFrom);
        Check(billingYearTo, billingMonthTo);
        var from = new DateTime(billingYearFrom, billingMonthFrom, 1);
        var to = new DateTime(billingYearTo, billingMonthTo, 1);
        if (to < from)
            throw new ArgumentException("The period ends before it starts.");
        var records = new List<Usage>();
        for (var m = from; m <= to; m = m.AddMonths(1))
            records.AddRange(Records(itemId, m.Year, m.Month, null, null));
        return Csv(records.GroupBy(r => (new DateTime(r.Day.Year, r.Day.Month, 1), r.Category, r.Group, r.Resource, r.Subscription))
            .Select(g => new Usage(g.Key.Item1, g.Key.Category, g.Key.Group, g.Key.Resource, g.Key.Subscription, g.Sum(r => r.Cost))).ToList(), false);
    }

    private static byte[] Csv(List<Usage> records, bool adminFormat)
    {
        var csv = new StringBuilder(adminFormat ? "Date,Subscription,ResourceCategory,ResourceGroup,Resource,Cost,Currency,Margin\r\n"
            : "Date,Subscription,ResourceCategory,ResourceGroup,Resource,Cost,Currency\r\n");
        foreach (var r in records.OrderBy(r => r.Day).ThenBy(r => r.Resource))
        {
            csv.Append(r.Day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)).Append(',').Append(r.Subscription).Append(',').Append(r.Category).Append(',')
                .Append(r.Group).Append(',').Append(r.Resource).Append(',').Append(r.Cost.ToString("0.00", CultureInfo.InvariantCulture)).Append(',').Append(Currency);
            if (adminFormat)
                csv.Append(",0.00");
            csv.Append("\r\n");
        }
        return Encoding.UTF8.GetBytes(csv.ToString());
    }

    /// <summary>The report as a task; the file is mailed to the user named, when it has an address. The result is 0.</summary>
    public int RunGenerateAggregatedConsumptionReportDataTask(int itemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo, UserInfo userForNotification)
    {
        using (_taskManager.StartTask(AuditSource, "AZURE_CONSUMPTION_REPORT", itemId.ToString(CultureInfo.InvariantCulture)))
        {
            var data = GenerateAggregatedConsumptionReportData(itemId, billingYearFrom, billingMonthFrom, billingYearTo, billingMonthTo);
            if (!string.IsNullOrEmpty(userForNotification?.Email))
                Users.MailTemplateLetters.Send(Db, _system, userForNotification.UserId, "AzureAggregatedConsumptionReportLetter", userForNotification.Email,
                    new Dictionary<string, string?>
                    {
                        ["Username"] = userForNotification.Username, ["FirstName"] = userForNotification.FirstName, ["LastName"] = userForNotification.LastName,
                        ["Email"] = userForNotification.Email, ["PeriodFrom"] = $"{billingYearFrom}-{billingMonthFrom:00}", ["PeriodTo"] = $"{billingYearTo}-{billingMonthTo:00}",
                    }, "Azure consumption report", "The Azure consumption report is attached.", false,
                    [new Base.EmailAttachment { FileName = "azure-consumption.csv", ContentType = "text/csv", Content = data }]);
        }
        return 0;
    }

    public PerDayStackData GetAzurePerDayPerOrganizationData(int billingYear, int billingMonth, int currentDay)
    {
        Check(billingYear, billingMonth, currentDay);
        var records = Records(0, billingYear, billingMonth, null, null);
        return Stack(billingYear, billingMonth, currentDay, records, r => r.Subscription);
    }

    public PerDayStackData GetAzurePerDayPerResourceData(int organizationItemId, int billingYear, int billingMonth, int currentDay, bool isAdminReport, string[] resourceGroups, string[] subscriptions)
    {
        Check(billingYear, billingMonth, currentDay);
        return Stack(billingYear, billingMonth, currentDay, Records(organizationItemId, billingYear, billingMonth, resourceGroups, subscriptions), r => r.Category);
    }

    private static PerDayStackData Stack(int year, int month, int currentDay, List<Usage> records, Func<Usage, string> by) => new()
    {
        BillingPeriodStartDate = new DateTime(year, month, 1),
        Currency = Currency,
        DataSets = records.GroupBy(by).Select(g => new StackData
        {
            StackName = g.Key,
            Data = Enumerable.Range(1, currentDay).Select(d => Math.Round(g.Where(r => r.Day.Day == d).Sum(r => r.Cost), 2)).ToList(),
        }).ToList(),
    };

    public ConsumedReport GetAzureConsumedReport(int billingYear, int billingMonth, int organizationItemId)
    {
        Check(billingYear, billingMonth);
        return new ConsumedReport
        {
            ReportItems = Records(organizationItemId, billingYear, billingMonth, null, null).Select(r => new ConsumedReportItem
            {
                StartDateTime = r.Day, EndDateTime = r.Day.AddDays(1), ResourceCategory = r.Category, ResourceGroup = r.Group, ResourceName = r.Resource,
                Resource = r.Resource, Consumed = r.Cost, Billable = r.Cost,
            }).ToArray(),
        };
    }

    /// <summary>The last consumption record's time; null while none is kept.</summary>
    public DateTime? GetAzureUtilizationRecordsLastTime(int itemId)
    {
        var records = Records(itemId, DateTime.UtcNow.Year, DateTime.UtcNow.Month, null, null);
        return records.Count == 0 ? null : records.Max(r => r.Day);
    }

    /// <summary>
    /// The Azure plans' utilization records of the billing period from Partner Center (through the Microsoft Online
    /// service of the first organization with Microsoft 365 settings) replace the days they cover of each organization
    /// whose tenant they name; gives how many were kept. Records of a tenant that no organization has are left out.
    /// </summary>
    public int UpdateAzurePlanUtilizationRecords(AzurePlanInvoicePeriod period, string currency)
    {
        if (!Security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator updates the Azure plan utilization records.");
        var tenants = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        foreach (var org in Orgs.GetOrganizationsWithO365Settings(Security.EffectiveUserId))
            if (O365Settings(org.Id)?.TenantId is { } tenant)
                tenants.TryAdd(tenant.ToString(), org.Id);
        if (tenants.Count == 0)
            return 0;
        var records = (Proxy(tenants.Values.First()).GetAzurePlanUtilizationRecordsV2(currency, period) ?? [])
            .Where(r => r.CustomerId != null && tenants.ContainsKey(r.CustomerId)).ToList();
        foreach (var customer in records.GroupBy(r => tenants[r.CustomerId]))
        {
            var (first, last) = (customer.Min(r => r.UsageStartTimeUtc.Date), customer.Max(r => r.UsageStartTimeUtc.Date).AddDays(1));
            Db.AzurePlanUtilizationRecords.RemoveRange(Db.AzurePlanUtilizationRecords.Where(r => r.ItemId == customer.Key && r.UsageDate >= first && r.UsageDate < last));
            Db.AzurePlanUtilizationRecords.AddRange(customer.Select(r => new AzurePlanUtilizationRecordsEntity
            {
                ItemId = customer.Key, UsageDate = DateTime.SpecifyKind(r.UsageStartTimeUtc.Date, DateTimeKind.Utc), SubscriptionId = r.SubscriptionId,
                ResourceGroup = ResourceGroupOf(r.ResourceUri), ResourceName = r.ResourceName, ResourceCategory = r.ResourceCategory,
                Quantity = r.Quantity, Cost = r.BillingTotal, Currency = r.Currency,
            }));
        }
        Db.SaveChanges();
        return records.Count;
    }

    /// <summary>The resource group that a resource's URI names (…/resourceGroups/NAME/…), else empty.</summary>
    private static string ResourceGroupOf(string? uri)
    {
        var parts = (uri ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
        var at = Array.FindIndex(parts, p => p.Equals("resourceGroups", StringComparison.OrdinalIgnoreCase));
        return at >= 0 && at + 1 < parts.Length ? parts[at + 1] : "";
    }
}
