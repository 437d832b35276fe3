/*
 * Defines one audit log entry as a record, so two rows compare by value, while ExecutionLog, being
 * a class, compares by reference. Eleven of its properties carry a PropertyEnum attribute naming
 * the AuditLogViewColumns member they map to, and ExecutionLog carries none.
 */
using TalleRex.Core.WebPortal.Dto.Helpers;

namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public record AuditLogRow
    {
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.Id)]
        public long Id { get; set; } 
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.UsernameCustomerOrganization)]
        public string UsernameCustomerOrganization { get; set; } = string.Empty;
        /// <summary>
        /// Tagged with the SeverityId column even though the property holds the severity enum
        /// itself.
        /// </summary>
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.SeverityId)]
        public AuditLogSeverityUi Severity { get; set; }
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.StartDate)]
        public DateTimeOffset StartDate { get; set; }
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.FinishDate)]
        public DateTimeOffset FinishDate { get; set; }
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.SourceName)]
        public string SourceName { get; set; } = string.Empty;
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.TaskName)]
        public string TaskName { get; set; } = string.Empty;
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.ItemId)]
        public int? ItemId { get; set; }
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.ItemName)]
        public string? ItemName { get; set; }
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.UserId)]
        public int? UserId { get; set; }
        /// <summary>
        /// Tagged with the Username column, whose spelling differs from the property name UserName.
        /// </summary>
        [PropertyEnum<AuditLogViewColumns>(AuditLogViewColumns.Username)]
        public string? UserName { get; set; }
        /// <summary>
        /// Starts as a new, empty ExecutionLogUi, so it is not null by default.
        /// </summary>
        public ExecutionLogUi ExecutionLog { get; set; } = new ExecutionLogUi();
    }    
}
