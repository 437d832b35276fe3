namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Backup state of a blob storage account protected by a backup vault.
/// </summary>
public class StorageProperties
{
    public string Name { get; set; }
    public StorageRestorableTimeRange[] RestorableTimeRanges { get; set; }
    public StorageProtectionStatus ProtectionStatus { get; set; }
    public StorageProvisioningStatus ProvisioningStatus { get; set; }
}
