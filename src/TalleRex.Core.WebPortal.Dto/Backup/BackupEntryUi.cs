/*
 * Gives a backup file name, its location details and whether to delete the backup.
 */
namespace TalleRex.Core.WebPortal.Dto.Backup
{
    public class BackupEntryUi
    {
        public string? BackupFileName { get; set; }
        public BackupLocationsEntryUi BackupLocationsModel { get; set; }
        public bool DeleteBackup { get; set; }
    }
}
