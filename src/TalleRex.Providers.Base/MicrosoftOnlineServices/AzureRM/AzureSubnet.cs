namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// A subnet of an Azure virtual network: its name, address range (CIDR) and the id of its network security group, if any.
/// </summary>
public class AzureSubnet
{
    public string Name { get; set; }
    public string AddressRange { get; set; }
    public string NetworkSecurityGroupId { get; set; }
}
