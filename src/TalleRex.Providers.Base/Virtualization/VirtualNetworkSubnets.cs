namespace TalleRex.Providers.Base.Virtualization;

/// <summary>A virtual network of SCVMM with its subnets.</summary>
public class VirtualNetworkSubnets
{
    public string Name { get; set; }
    public SubnetVlan[] Subnets { get; set; }
}
