namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// The addresses of an IP configuration of a network interface: private address and how it is
/// allocated, the subnet and the public IP address it is bound to.
/// </summary>
public class AzureNicIpConfigurationProperties
{
    public string PrivateIPAddress { get; set; }
    public string PrivateIPAllocationMethod { get; set; }
    public bool? Primary { get; set; }
    public AzureResourceReference Subnet { get; set; }
    public AzureResourceReference PublicIPAddress { get; set; }
}
