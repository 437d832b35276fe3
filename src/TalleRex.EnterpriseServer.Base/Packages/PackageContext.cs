using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// What a space may use: its resource groups and quotas, by name and as arrays.
/// </summary>
public class PackageContext
{
    public int PackageId { get; set; }
    public int UserId { get; set; }
    public int ServerId { get; set; }
    public int PlanId { get; set; }
    public string PlanName { get; set; }
    public string ServerName { get; set; }
    public PackageInfo Package { get; set; }
    public Dictionary<string, HostingPlanGroupInfo> Groups { get; set; } = new Dictionary<string, HostingPlanGroupInfo>();
    public Dictionary<string, QuotaValueInfo> Quotas { get; set; } = new Dictionary<string, QuotaValueInfo>();
    public HostingPlanGroupInfo[] GroupsArray { get; set; } = [];
    public QuotaValueInfo[] QuotasArray { get; set; } = [];
}
