/*
 * Defines an archived audit log entry and the execution log lines attached to it, with both using
 * DateTime rather than DateTimeOffset for their times. The entry holds its id as a string, its
 * severity, start and finish times, source, task, item and user, plus raw execution log XML and an
 * array of execution log rows.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public record AuditLogArchiveRow
    {
        public string RecordId { get; set; } = string.Empty;
        public string UsernameCustomerOrganization { get; set; } = string.Empty;
        public AuditLogSeverityUi Severity { get; set; }
        public DateTime StartDate { get; set; } = default;
        public DateTime FinishDate { get; set; } = default;
        public string SourceName { get; set; } = string.Empty;
        public string TaskName { get; set; } = string.Empty;
        public int? ItemId { get; set; } = null;
        /// <summary>
        /// Nullable, yet it starts as an empty string, so it is null only when a caller sets it so.
        /// </summary>
        public string? ItemName { get; set; } = string.Empty;
        public int? UserId { get; set; } = null;
        public string? UserName { get; set; } = string.Empty;
        public string? ExecutionLogXml { get; set; } = string.Empty;
        public ExecutionLogArchiveRow[] ExecutionLogRows { get; set; } = [];
    }

    public class ExecutionLogArchiveRow
    {
        public DateTime Date { get; set; }
        public AuditLogSeverityUi Severity { get; set; }
        public int Ident { get; set; }
        public string Information { get; set; } = string.Empty;
        public string StackTrace { get; set; } = string.Empty;
        public string[] Parameters { get; set; } = [];
    }
}
