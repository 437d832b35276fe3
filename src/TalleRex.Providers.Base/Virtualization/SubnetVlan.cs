namespace TalleRex.Providers.Base.Virtualization;

public class SubnetVlan
{
    public string Subnet { get; set; }
    public int Vlan { get; set; }
}
