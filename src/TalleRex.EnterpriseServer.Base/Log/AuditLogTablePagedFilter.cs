namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// Which audit log records to list (by user, space, item, customer, period, source, task and severity),
/// sorted and paged.
/// </summary>
public class AuditLogTablePagedFilter
{
    public int UserId { get; set; }
    public int PackageId { get; set; }
    public int ItemId { get; set; }
    public DateTimeOffset StartDate { get; set; }
    public DateTimeOffset EndDate { get; set; }
    public int CustomerId { get; set; }
    public int CustomerOrganizationId { get; set; }
    public bool IsInformation { get; set; }
    public bool IsWarning { get; set; }
    public bool IsError { get; set; }
    public bool WithExecutionLog { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public string ItemName { get; set; } = string.Empty;
    public string SourceName { get; set; } = string.Empty;
    public string TaskName { get; set; } = string.Empty;
    public AuditLogViewColumns SortColumn { get; set; } = AuditLogViewColumns.StartDate;
}
