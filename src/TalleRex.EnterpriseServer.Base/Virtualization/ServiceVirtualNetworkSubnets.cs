using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.EnterpriseServer.Base.Virtualization;

public class ServiceVirtualNetworkSubnets
{
    public string Name { get; set; }
    public List<SubnetVlan> Subnets { get; set; }
    public int ServiceId { get; set; }
}
