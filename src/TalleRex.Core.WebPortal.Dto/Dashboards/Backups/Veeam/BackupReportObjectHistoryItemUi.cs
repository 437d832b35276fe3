/*
 * Holds one history entry for a backup report object: optional status and reason codes, notes, an
 * archived flag, and nullable thresholds for last-seen days, restore points, copies and RPO days.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class BackupReportObjectHistoryItemUi
    {
        public BackupReportObjectStatusCodeUi? StatusCode { get; set; }
        public BackupReportObjectReasonCodeUi? ReasonCode { get; set; }
        public string Notes { get; set; }
        public bool IsArchived { get; set; }
        public int? MaxLastSeenDaysCount { get; set; }
        public int? MinRestorePointsCount { get; set; }
        public int? MinCopiesCount { get; set; }
        public int? MinRpoDaysAllowed { get; set; }
    }
}
