/*
 * Carries a package's full details: identity, owner and server ids, status, purchase and ecommerce
 * data, the plan it uses, and that plan's groups and quotas.
 */
using TalleRex.Core.WebPortal.Dto.Users;
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class PackageDetailsUi
{
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string PackageComments { get; set; }
    public DateTime? PurchaseDate { get; set; }
    public bool IsEcommerceManaged { get; set; }
    public bool DefaultTopPackage { get; set; }
    public int UserId { get; set; }
    public int ServerId { get; set; }
    public PackageStatusUi StatusId { get; set; }
    public int PlanId { get; set; }
    /// <summary>
    /// Kept alongside Quotas as a plain flag; nothing in this class acts on it.
    /// </summary>
    public bool OverrideQuotas { get; set; }
    public List<HostingPlanGroupInfoUi> Groups { get; set; }
    public List<HostingPlanQuotaInfoUi> Quotas { get; set; }
    public string PlanName { get; set; }
    public string ServerName { get; set; }
}
