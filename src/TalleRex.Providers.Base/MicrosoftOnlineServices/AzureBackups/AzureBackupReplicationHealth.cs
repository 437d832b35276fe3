namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Replication health reported by Azure Site Recovery.
/// </summary>
public enum AzureBackupReplicationHealth
{
    Normal = 0,
    Warning = 1,
    Error = 2,
}
