namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Backup state of a DPM / MABS server: its cloud and disk recovery points and disk use.
/// </summary>
public class DpmProperties
{
    public AzureRecoveryPointStats CloudRecoveryPointStats { get; set; }
    public AzureRecoveryPointStats DiskRecoveryPointStats { get; set; }
    public long? DiskStorageUsedInBytes { get; set; }
    public long? TotalDiskStorageSizeInBytes { get; set; }
}
