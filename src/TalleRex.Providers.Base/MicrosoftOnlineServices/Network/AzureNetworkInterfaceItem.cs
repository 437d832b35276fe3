namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// An Azure network interface as the Resource Manager returns it; Id is its resource path.
/// </summary>
public class AzureNetworkInterfaceItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
    public AzureNetworkInterfaceProperties Properties { get; set; }
}
