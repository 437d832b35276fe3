namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// The value a hosting plan (or space) sets for one quota, with the quota's description and usage.
/// </summary>
public class HostingPlanQuotaInfo
{
    public int PlanId { get; set; }
    public int QuotaId { get; set; }
    public int QuotaValue { get; set; }
    public string QuotaName { get; set; }
    public string QuotaDescription { get; set; }
    public int QuotaTypeId { get; set; }
    public int QuotaAllocatedValue { get; set; }
    public int GroupId { get; set; }
    public int? NestedGroupId { get; set; }
    public int ItemTypeId { get; set; }
    public bool ServiceQuota { get; set; }
    public bool MultiTenant { get; set; }
    public bool PerOrganization { get; set; }
    public int ParentQuotaValue { get; set; }
    public int AvailableQuotaValue { get; set; }
    public int Allocated { get; set; }
    public int Used { get; set; }
    public int Free { get; set; }
    public string OfferId { get; set; }
    public string O365UnitType { get; set; }
    public string OwnerUsername { get; set; }
    public string PackageName { get; set; }
    public int? DefaultValue { get; set; }
}
