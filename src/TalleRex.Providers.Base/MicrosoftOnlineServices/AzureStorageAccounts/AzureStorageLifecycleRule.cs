namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// One rule of a storage account's lifecycle management policy.
/// </summary>
public class AzureStorageLifecycleRule
{
    public string Name { get; set; }
}
