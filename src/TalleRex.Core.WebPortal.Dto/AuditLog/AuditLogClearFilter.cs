/*
 * Groups user and item ids, a DateTimeOffset range, a single severity id, and item, source and
 * task text into one filter for clearing audit log entries.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogClearFilter
    {
        public int UserId { get; set; } = 0;

        public int ItemId { get; set; } = 0;

        public DateTimeOffset StartDate { get; set; } = default!;

        public DateTimeOffset EndDate { get; set; } = default!;

        public int SeverityId { get; set; } = 0;

        public string ItemName { get; set; } = string.Empty;

        public string SourceName { get; set; } = string.Empty;

        public string TaskName { get; set; } = string.Empty;
    }
}
