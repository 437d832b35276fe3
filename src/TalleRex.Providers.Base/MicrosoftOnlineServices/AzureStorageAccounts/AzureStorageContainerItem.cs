namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// A blob container of a storage account.
/// </summary>
public class AzureStorageContainerItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
}
