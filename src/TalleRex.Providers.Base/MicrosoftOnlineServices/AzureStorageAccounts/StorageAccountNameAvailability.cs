namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// The answer of checkNameAvailability for a storage account name (names are unique across Azure).
/// </summary>
public class StorageAccountNameAvailability
{
    public bool NameAvailable { get; set; }
    public string Reason { get; set; }
    public string Message { get; set; }
}
