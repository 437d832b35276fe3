/*
 * Holds criteria for clearing audit log entries: user, package, item, customer and organization
 * ids, a DateTimeOffset range, information, warning and error flags, and item, source and task
 * text. Unlike the paged filters, it has no paging, sorting or execution log fields.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogUserClearFilter
    {
        public int UserId { get; set; } = 0;
        public int PackageId { get; set; } = 0;
        public int ItemId { get; set; } = 0;
        public DateTimeOffset StartDate { get; set; } = default!;
        public DateTimeOffset EndDate { get; set; } = default!;
        public int CustomerId { get; set; } = 0;
        public int CustomerOrganizationId { get; set; } = 0;
        public bool IsInformation { get; set; } = default;
        public bool IsWarning { get; set; } = default;
        public bool IsError { get; set; } = default;
        public string ItemName { get; set; } = string.Empty;
        public string SourceName { get; set; } = string.Empty;
        public string TaskName { get; set; } = string.Empty;
    }
}
