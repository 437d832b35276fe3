/*
 * Backup report event results, from Success (0) to NotSeen (3).
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups;

public enum BackupReportEventResultTypeUi
{
    Success,
    Warning,
    Error,
    NotSeen,
    
}
