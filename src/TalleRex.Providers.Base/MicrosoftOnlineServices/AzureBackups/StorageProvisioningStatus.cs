namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Provisioning state of a blob storage backup instance.
/// </summary>
public enum StorageProvisioningStatus
{
    Succeeded = 1,
    Failed = 2,
    Provisioning = 3,
    Updating = 4,
}
