/*
 * Describes a paged, sorted query over audit log entries and implements ITablePagedFilter with
 * AuditLogViewColumns as its column type. It holds user, package, item, customer and organization
 * ids, a DateTimeOffset range, severity flags, an execution log flag, and item, source and task
 * text; the archive filter has the same fields but uses DateTime dates.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogTablePagedFilter : ITablePagedFilter<AuditLogViewColumns>
    {
        public int UserId { get; set; } = 0;
        public int PackageId { get; set; } = 0;
        public int ItemId { get; set; } = 0;
        public DateTimeOffset StartDate { get; set; } = default;
        public DateTimeOffset EndDate { get; set; } = default;
        public int CustomerId { get; set; } = 0;
        public int CustomerOrganizationId { get; set; } = 0;
        public bool IsInformation { get; set; } = default;
        public bool IsWarning { get; set; } = default;
        public bool IsError { get; set; } = default;
        public bool WithExecutionLog { get; set; } = default;
        public int PageIndex { get; set; } = default;
        public string ItemName { get; set; } = string.Empty;
        public string SourceName { get; set; } = string.Empty;
        public string TaskName { get; set; } = string.Empty;
        /// <summary>
        /// If a caller sets no sort, the filter asks for start date, newest first.
        /// </summary>
        public AuditLogViewColumns SortColumn { get; set; } = AuditLogViewColumns.StartDate;
        public OrderDirection SortDirection { get; set; } = OrderDirection.Desc;
        /// <summary>
        /// Defaults to Int32.MaxValue unless a caller sets a page size.
        /// </summary>
        public int PageSize { get; set; } = Int32.MaxValue;
    }
}
