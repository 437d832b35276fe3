/*
 * Plain data holder for a file share's last backup status and time, an archive flag, and the
 * oldest recovery point and total, with the dates and total nullable.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class AzureFileSharePropertiesUi
    {
        public AzureBackupStatusUi LastBackupStatus { get; set; }

        public DateTime? LastBackupTime { get; set; }

        public bool IsArchiveEnabled { get; set; }
    
        public DateTime? RecoveryPointOldest { get; set; }

        public int? RecoveryPointTotal { get; set; }
    }
}
