namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A named cluster that servers can be grouped into.
/// </summary>
public class ClusterInfo
{
    public int ClusterId { get; set; }
    public string ClusterName { get; set; }
}
