namespace TalleRex.Providers.Base.Virtualization;

/// <summary>A subnet of a customer's virtual network with its VLAN.</summary>
public class SubnetVlan
{
    public string Subnet { get; set; }
    public int Vlan { get; set; }
}
