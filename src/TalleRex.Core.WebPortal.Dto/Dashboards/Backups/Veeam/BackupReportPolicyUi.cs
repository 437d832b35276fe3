/*
 * Holds backup report policy thresholds, each nullable so it can stay unset, plus a flag named for
 * allowing customer overrides.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class BackupReportPolicyUi
    {
        public int? MaxLastSeenDaysCount { get; set; }
        public int? MinRestorePointsCount { get; set; }
        public int? MinValidCopyCount { get; set; }
        public int? MinRpoDaysAllowed { get; set; }
        public bool AllowCustomerOverride { get; set; }
    }
}
