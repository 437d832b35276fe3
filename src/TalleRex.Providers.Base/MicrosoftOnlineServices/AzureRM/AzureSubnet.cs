namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// A subnet of an Azure virtual network: its name and address range (CIDR).
/// </summary>
public class AzureSubnet
{
    public string Name { get; set; }
    public string AddressRange { get; set; }
}
