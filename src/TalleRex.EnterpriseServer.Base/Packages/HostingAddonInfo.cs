using System;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A hosting add-on plan as listed for a user, with how many spaces hold it.
/// </summary>
public class HostingAddonInfo
{
    public int PlanId { get; set; }
    public int UserId { get; set; }
    public string PlanName { get; set; }
    public string PlanDescription { get; set; }
    public bool? InheritableByReseller { get; set; }
    public int PackagesNumber { get; set; }
    public bool? EcommerceEnabled { get; set; }
    public string Availability { get; set; }
    public bool DefaultPackage { get; set; }
    public string QuotasUsedSummary { get; set; }
    public string QuotasUsedSummaryInfo { get; set; }
    public bool HideAddons { get; set; }
    public string ServerName { get; set; }
    public DateTime? SetupDate { get; set; }
    public string DomainName { get; set; }
}
