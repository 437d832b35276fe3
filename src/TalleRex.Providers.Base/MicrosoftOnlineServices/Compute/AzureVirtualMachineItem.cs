namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;

/// <summary>
/// An Azure resource as the Resource Manager returns it; Id is its resource path.
/// </summary>
public class AzureVirtualMachineItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
    public string PowerState { get; set; }
}
