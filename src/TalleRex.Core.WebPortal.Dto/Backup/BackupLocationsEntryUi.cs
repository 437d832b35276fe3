/*
 * The chosen backup target: selected space id and path, the BackupLocation value, and a server
 * path.
 */
namespace TalleRex.Core.WebPortal.Dto.Backup
{
    public class BackupLocationsEntryUi
    {
        public int SelectedSpaceId { get; set; }
        public BackupLocation? SelectedBackupLocation { get; set; }
        public string? SelectedSpacePath { get; set; }
        public string? ServerBackupPath { get; set; }
    }
}
