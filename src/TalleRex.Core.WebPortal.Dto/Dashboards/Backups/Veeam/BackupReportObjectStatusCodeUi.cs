/*
 * Object status code: Optimal (0) or Failed (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;

public enum BackupReportObjectStatusCodeUi
{
    Optimal,
    Failed
}
