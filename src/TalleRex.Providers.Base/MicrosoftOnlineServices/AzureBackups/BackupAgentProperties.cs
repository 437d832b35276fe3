namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Backup state of an item protected by the Azure Backup agent (MARS).
/// </summary>
public class BackupAgentProperties
{
    public AzureBackupStatus LastBackupStatus { get; set; }
    public DateTime? LastBackupTime { get; set; }
    public AzureRecoveryPointStats RecoveryPointStats { get; set; }
}
