/*
 * One history row for a backup object, with copy counts, day counts and result details all held as
 * text.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamReportObjectHistoryRow
    {
        public DateTime Date { get; set; }

        /// <summary>
        /// All three copy counts are strings even though only this one carries the Str suffix, so
        /// each must be parsed before any arithmetic.
        /// </summary>
        public string SuccessCopiesCountStr { get; set; }

        public string WarningCopiesCount { get; set; }

        public string ErrorCopiesCount { get; set; }

        public DateTime? LastBackupDate { get; set; }

        public string NumberOfDaysSinceLastSeen { get; set; }

        public string NumberOfDaysSinceLastBackup { get; set; }

        public string ResultStr { get; set; }
    
        public string ResultReason { get; set; }
        
        public string ReasonStr { get; set; }

        public string Notes { get; set; }

        public string StatusStr { get; set; }
    }
}
