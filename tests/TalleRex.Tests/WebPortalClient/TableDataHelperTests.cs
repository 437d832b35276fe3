using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>TableDataHelper (053): the order a table asks for, as the server takes it: a column sort turns into the
/// server's column and direction, and a column the server can't sort by leaves the request's default column.</summary>
public class TableDataHelperTests
{
	[Fact]
	public void TheTablesSort_BecomesTheServersColumnAndDirection()
	{
		var byUser = new SimpleTablePagedFilter { OrderBy = "UserName DESC", PageIndex = 2, PageSize = 25 };
		var byLog = new SimpleTablePagedFilter { OrderBy = "ExecutionLog" };

		var sent = byUser.ToDto<AuditLogViewColumns, AuditLogRow, AuditLogTablePagedFilter>(new AuditLogTablePagedFilter());
		var unsortable = byLog.ToDto<AuditLogViewColumns, AuditLogRow, AuditLogTablePagedFilter>(new AuditLogTablePagedFilter());

		Assert.Equal((AuditLogViewColumns.Username, OrderDirection.Desc, 2, 25), (sent.SortColumn, sent.SortDirection, sent.PageIndex, sent.PageSize));
		Assert.Equal((AuditLogViewColumns.StartDate, OrderDirection.Asc), (unsortable.SortColumn, unsortable.SortDirection));
	}
}
