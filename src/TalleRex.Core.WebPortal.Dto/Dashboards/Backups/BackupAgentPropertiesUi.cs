/*
 * Carries a backup agent's last backup status, an optional last backup time and recovery point
 * statistics as plain settable properties.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups
{
    public class BackupAgentPropertiesUi
    {
        public AzureBackupStatusUi LastBackupStatus { get; set; }
        public DateTime? LastBackupTime { get; set; }
        public AzureRecoveryPointStatsUi RecoveryPointStats { get; set; }
    }
}
