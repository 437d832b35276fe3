/*
 * Holds nullable Veeam counters for license errors, database connection errors, offline and
 * low-space cases, plus not-seen hours and a not-seen VM count.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamBackupMetric
    {
        public int? LicenseErrorCount { get; set; }
        public int? DbConnectionErrorCount { get; set; }
        public int? OfflineCount { get; set; }
        public int? LowSpaceCount { get; set; }
        public int? NotSeenHours { get; set; }
        public int? NotSeenVmCount { get; set; }
    }
}
