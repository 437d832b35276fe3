namespace TalleRex.EnterpriseServer.Base.Virtualization;

public class VirtualNetworkExtended : VirtualNetwork
{
    public int? PackageId { get; set; }
    public string UserName { get; set; }
}
