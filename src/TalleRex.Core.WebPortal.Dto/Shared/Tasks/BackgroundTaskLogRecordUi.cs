/*
 * One log line of a background task: an id, its text, a time kept as a string and an audit-log
 * severity. Both strings start empty.
 */
using TalleRex.Core.WebPortal.Dto.AuditLog;
namespace TalleRex.Core.WebPortal.Dto.Shared.Tasks;

public class BackgroundTaskLogRecordUi
{
    public int LogId { get; set; }
    public string Text { get; set; } = string.Empty;
    public string TimeStr { get; set; } = string.Empty;
    public AuditLogSeverityUi Severity { get; set; }
}
