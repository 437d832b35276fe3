namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>
/// An Azure resource: its ARM id, name, type, the resource group and subscription it belongs to,
/// its location (name and display name) and its tags.
/// </summary>
public class AzureResource
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string GroupName { get; set; }
    public string SubscriptionId { get; set; }
    public string Location { get; set; }
    public string LocationDisplayname { get; set; }
    public AzureResourceTag[] Tags { get; set; } = [];
}
