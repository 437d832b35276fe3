/*
 * Last backup status and time for a VM, plus its recovery points, which stay null until assigned.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class VmPropertiesUi
    {
        public AzureBackupStatusUi LastBackupStatus { get; set; }

        public DateTime? LastBackupTime { get; set; }

        public AzureRecoveryPointUi[] RecoveryPoints { get; set; }
    }
}
