/*
 * Severities from Info to Critical; Information is another name for Info, value 0.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog;

public enum AuditLogSeverityUi
{
    Info,
    Warning,
    Error,
    Critical,
    Information = Info,
}
