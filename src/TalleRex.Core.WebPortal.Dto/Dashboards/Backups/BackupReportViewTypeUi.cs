/*
 * Ways to group a backup report: by VM, category or job.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups
{
    public enum BackupReportViewTypeUi
    {
        VM,
        Category,
        Job
    }
}
