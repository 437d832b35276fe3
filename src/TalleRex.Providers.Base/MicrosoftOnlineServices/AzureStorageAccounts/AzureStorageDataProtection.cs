namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

/// <summary>
/// The data protection of a storage account: its blob service settings and whether a lifecycle
/// policy with rules exists.
/// </summary>
public class AzureStorageDataProtection
{
    public AzureStorageBlobServiceProperties.BlobServiceProperties BlobService { get; set; }
    public bool LifecyclePolicyExists { get; set; }
    public int LifecycleRuleCount { get; set; }
}
