/*
 * One brief history entry: a creation time, reason and status text, notes and an archived flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamReportObjectBriefHistoryRow
    {
        public DateTime CreationTime { get; set; }

        public string ReasonStr { get; set; }

        public string Notes { get; set; }

        public string StatusStr { get; set; }
        
        public bool IsArchived { get; set; }
    }
}
