/*
 * Replication health levels: Normal (0), then Warning, then Error.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

public enum AzureBackupReplicationHealthUi
{
    Normal,
    Warning,
    Error
}
