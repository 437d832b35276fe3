namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A resource group of a virtual server and how its services share the load.
/// </summary>
public class VirtualGroupInfo
{
    public int GroupId { get; set; }
    public string GroupName { get; set; }
    public bool BindDistributionToPrimary { get; set; }
    public bool IsClusterGroup { get; set; }
    public int? DistributionType { get; set; }
}
