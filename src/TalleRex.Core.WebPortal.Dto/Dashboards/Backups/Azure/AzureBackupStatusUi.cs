/*
 * Azure backup outcome; Failed is 0, so it is the default value.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

public enum AzureBackupStatusUi
{
    Failed,
    Completed
}
