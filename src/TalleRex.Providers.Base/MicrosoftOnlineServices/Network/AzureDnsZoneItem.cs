namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// An Azure DNS zone; Id is its resource path, which names its resource group.
/// </summary>
public class AzureDnsZoneItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
}
