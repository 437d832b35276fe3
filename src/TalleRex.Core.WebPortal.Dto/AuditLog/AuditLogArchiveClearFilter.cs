/*
 * Holds the criteria for clearing archived audit log entries by item, user, source, task, date
 * range and severity.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogArchiveClearFilter
    {
        public string ItemName { get; set; } = string.Empty;
        public int UserId { get; set; }
        public int ItemId { get; set; }
        public string SourceName { get; set; } = string.Empty;
        public string TaskName { get; set; } = string.Empty;
        /// <summary>
        /// Dates left unset stay at DateTime.MinValue, and ids and severity left unset stay at
        /// zero.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int SeverityId { get; set; }
    }
}
