/*
 * Whether a SQL backup target is online (0) or offline (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

public enum SqlBackupStatusUi
{
    Online,
    Offline
}
