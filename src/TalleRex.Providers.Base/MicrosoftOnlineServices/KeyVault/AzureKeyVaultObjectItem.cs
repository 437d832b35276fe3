namespace TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;

/// <summary>
/// An Azure resource as the Resource Manager returns it; Id is its resource path.
/// </summary>
public class AzureKeyVaultObjectItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
}
