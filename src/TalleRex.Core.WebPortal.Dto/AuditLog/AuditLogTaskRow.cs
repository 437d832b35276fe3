/*
 * Pairs a source name with a task name, both empty by default.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogTaskRow
    {
        public string SourceName { get; set; } = string.Empty;
        public string TaskName { get; set; } = string.Empty;
    }
}
