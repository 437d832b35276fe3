using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// What a hosting plan allows: its resource groups and quotas, by name and as arrays.
/// </summary>
public class HostingPlanContext
{
    public HostingPlanInfo HostingPlan { get; set; }
    public Dictionary<string, HostingPlanGroupInfo> Groups { get; set; } = new Dictionary<string, HostingPlanGroupInfo>();
    public Dictionary<string, QuotaValueInfo> Quotas { get; set; } = new Dictionary<string, QuotaValueInfo>();
    public HostingPlanGroupInfo[] GroupsArray { get; set; }
    public QuotaValueInfo[] QuotasArray { get; set; }
}
