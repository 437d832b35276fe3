namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// A storage account; Id is its resource path, which names its resource group.
/// </summary>
public class AzureStorageAccountsItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Kind { get; set; }
    public string Location { get; set; }
}
