using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// A resource group of a plan or space as its quota editor shows it, with the group's quota values.
/// </summary>
public class DataSetQuotaGroup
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
    public List<DataSetQuotaValue> Quotas { get; set; }
}
