namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Protection state of a blob storage backup instance.
/// </summary>
public enum StorageProtectionStatus
{
    ProtectionConfigured = 1,
    ProtectionStopped = 2,
    ConfiguringProtection = 3,
    ConfiguringProtectionFailed = 4,
    SoftDeleted = 5,
    SoftDeleting = 6,
}
