namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Backup state of a protected Azure VM.
/// </summary>
public class VmProperties
{
    public AzureBackupStatus LastBackupStatus { get; set; }
    public DateTime? LastBackupTime { get; set; }
    public AzureRecoveryPoint[] RecoveryPoints { get; set; }
}
