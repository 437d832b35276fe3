/*
 * Holds one audit log source name, empty by default.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogSourceRow
    {
        public string SourceName { get; set; } = string.Empty;
    }
}
