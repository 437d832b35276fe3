using System;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A space together with the plan it is built on, as its details page shows them.
/// </summary>
public class PackagePlanSummary
{
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string PackageComments { get; set; }
    public DateTime? PurchaseDate { get; set; }
    public bool IsEcommerceManaged { get; set; }
    public bool DefaultTopPackage { get; set; }
    public int UserId { get; set; }
    public int ServerId { get; set; }
    public string ServerName { get; set; }
    public PackageStatus StatusId { get; set; }
    public int PlanId { get; set; }
    public int? ParentPlanId { get; set; }
    public string PlanName { get; set; }
    public string PlanDescription { get; set; }
    public int PlanCount { get; set; }
    public bool IsAddon { get; set; }
    public bool OverrideQuotas { get; set; }
    public HostingPlanGroupInfo[] Groups { get; set; }
    public HostingPlanQuotaInfo[] Quotas { get; set; }
}
