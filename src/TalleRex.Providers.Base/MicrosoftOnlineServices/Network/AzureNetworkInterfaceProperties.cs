namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// The settings of an Azure network interface: its security group, whether it is the primary one,
/// its MAC address and IP configurations.
/// </summary>
public class AzureNetworkInterfaceProperties
{
    public AzureResourceReference NetworkSecurityGroup { get; set; }
    public bool? Primary { get; set; }
    public string MacAddress { get; set; }
    public AzureNicIpConfiguration[] IpConfigurations { get; set; }
}
