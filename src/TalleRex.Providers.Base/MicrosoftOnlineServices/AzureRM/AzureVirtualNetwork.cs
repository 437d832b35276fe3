namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// An Azure virtual network: its name, location, first address range (CIDR) and subnets.
/// </summary>
public class AzureVirtualNetwork
{
    public string Name { get; set; }
    public string LocationName { get; set; }
    public string AddressRange { get; set; }
    public AzureSubnet[] Subnets { get; set; } = [];
}
