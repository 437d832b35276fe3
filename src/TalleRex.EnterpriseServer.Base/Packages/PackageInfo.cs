using System;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A hosting space (package) of a user: the plan and server it is built on, its status, and its
/// overridden groups and quotas.
/// </summary>
public class PackageInfo
{
    public int PackageId { get; set; }
    public int? ParentPackageId { get; set; }
    public int UserId { get; set; }
    public string PackageName { get; set; }
    public string PackageComments { get; set; }
    public int ServerId { get; set; }
    public string ServerName { get; set; }
    public int PlanId { get; set; }
    public int StatusId { get; set; }
    public DateTime PurchaseDate { get; set; }
    public bool IsEcommerceManaged { get; set; }
    public bool DefaultTopPackage { get; set; }
    public bool OverrideQuotas { get; set; }
    public DateTime? PackagesBandwidthUpdated { get; set; }
    public HostingPlanGroupInfo[] Groups { get; set; }
    public HostingPlanQuotaInfo[] Quotas { get; set; }
}
