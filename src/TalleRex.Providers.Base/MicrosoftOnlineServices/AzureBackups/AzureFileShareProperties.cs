namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Backup state of a protected Azure file share.
/// </summary>
public class AzureFileShareProperties
{
    public AzureBackupStatus LastBackupStatus { get; set; }
    public DateTime? LastBackupTime { get; set; }
    public bool IsArchiveEnabled { get; set; }
    public DateTime? RecoveryPointOldest { get; set; }
    public int? RecoveryPointTotal { get; set; }
}
