/*
 * Describes one execution log line by a DateTimeOffset date, severity, ident, message, stack trace
 * and text parameters, plus a separate local DateTime start time.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class ExecutionLogRow
    {
        public DateTimeOffset Date { get; set; }
        public AuditLogSeverityUi Severity { get; set; }
        public int Ident { get; set; }
        public string Information { get; set; } = string.Empty;
        public string StackTrace { get; set; } = string.Empty;
        public string[] TextParameters { get; set; } = [];
        public DateTime StartedAtLocal { get; set; }
    }
}
