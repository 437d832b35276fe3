namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// An Azure Monitor data collection endpoint as the Resource Manager returns it; Id is its resource path.
/// </summary>
public class AzureDataCollectionEndpointItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
}
