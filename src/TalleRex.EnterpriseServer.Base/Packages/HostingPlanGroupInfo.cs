namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A resource group (Web, Exchange, OS, ...) of a hosting plan or space and whether it is on.
/// </summary>
public class HostingPlanGroupInfo
{
    public int GroupId { get; set; }
    public string GroupName { get; set; }
    public string GroupTitle { get; set; }
    public string GroupComments { get; set; }
    public string HelpText { get; set; }
    public int GroupOrder { get; set; }
    public bool ShowGroup { get; set; }
    public bool CalculateDiskSpace { get; set; }
    public bool CalculateBandwidth { get; set; }
    public bool Enabled { get; set; }
    public bool ParentEnabled { get; set; }
    public HostingPlanQuotaInfo[] Quotas { get; set; }
}
