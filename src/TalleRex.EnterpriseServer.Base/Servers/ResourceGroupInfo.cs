namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A resource group (Web, Mail, DNS, ...) that services and quotas belong to.
/// </summary>
public class ResourceGroupInfo
{
    public int GroupId { get; set; }
    public string GroupName { get; set; }
}
