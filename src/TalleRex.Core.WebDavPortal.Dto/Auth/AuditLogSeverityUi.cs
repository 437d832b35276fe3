/*
 * Severity levels for audit entries, numbered 0 to 2 from Info to Error.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum AuditLogSeverityUi
    {
        Info,
        Warning,
        Error
    }
}
