using System;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A hosting plan (or add-on plan, IsAddon) with its resource groups and quotas.
/// </summary>
public class HostingPlanInfo
{
    public int PlanId { get; set; }
    public int? ParentPlanId { get; set; }
    public int UserId { get; set; }
    public int ServerId { get; set; }
    public int PackageId { get; set; }
    public string PlanName { get; set; }
    public string PlanDescription { get; set; }
    public bool InheritableByReseller { get; set; }
    public bool IsAddon { get; set; }
    public bool AddonPlan { get; set; }
    public int? AddonOfPlanId { get; set; }
    public bool HideAddons { get; set; }
    public bool HiddenAddon { get; set; }
    public bool Hidden { get; set; }
    public bool DefaultPlan { get; set; }
    public bool DefaultTopPackage { get; set; }
    public int PackagesNumber { get; set; }
    public string Availability { get; set; }
    public decimal PlanSetupFee { get; set; }
    public decimal PlanRecurringFee { get; set; }
    public bool EcommerceEnabled { get; set; }
    public bool ShowGroupWithNoQuotas { get; set; }
    public string OSTemplateFile { get; set; }
    public string OperatingSystem { get; set; }
    public string CookieDomain { get; set; }
    public bool AvailableSSL { get; set; }
    public bool CreateDistributedWebCmsFolders { get; set; }
    public string ServerName { get; set; }
    public string PlanServerName { get; set; }
    public DateTime PurchaseDate { get; set; }
    public DateTime LastModified { get; set; }
    public HostingPlanGroupInfo[] Groups { get; set; }
    public HostingPlanQuotaInfo[] Quotas { get; set; }
    public string Currency { get; set; }
    public bool DefaultPackage { get; set; }
    public long DiskSpace { get; set; }
    public decimal MonthlyCost { get; set; }
    public decimal SetupCost { get; set; }
    public string QuotasUsedInfo { get; set; }
    public string QuotasUsedSummary { get; set; }
    public string QuotasUsedSummaryInfo { get; set; }
    public int StatusId { get; set; }
    public bool Available { get; set; }
    public decimal SetupPrice { get; set; }
    public decimal RecurringPrice { get; set; }
    public int RecurrenceLength { get; set; }
    public int RecurrenceUnit { get; set; }
}
