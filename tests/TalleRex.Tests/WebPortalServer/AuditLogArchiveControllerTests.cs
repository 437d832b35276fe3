using System.Data;
using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The archived audit log page: no user chosen means the signed-in effective user, the item name is
/// matched anywhere, the sort and first row are built from the filter, and the rows are read from the set.
/// </summary>
public class AuditLogArchiveControllerTests
{
	private static DataSet Page(int total)
	{
		var count = new DataTable();
		count.Columns.Add("Total", typeof(int));
		count.Rows.Add(total);
		var rows = new DataTable();
		foreach (var (name, type) in new[] { ("RecordID", typeof(string)), ("UsernameCustomerOrganization", typeof(string)), ("SeverityID", typeof(int)),
			("StartDate", typeof(DateTime)), ("FinishDate", typeof(DateTime)), ("SourceName", typeof(string)), ("TaskName", typeof(string)),
			("ItemID", typeof(int)), ("ItemName", typeof(string)), ("UserID", typeof(int)), ("Username", typeof(string)), ("ExecutionLog", typeof(string)) })
			rows.Columns.Add(name, type);
		rows.Rows.Add("r1", "alice / Contoso", 2, new DateTime(2026, 1, 2), new DateTime(2026, 1, 3), "USER", "DELETE", 4, "web01", 7, "alice", "<log/>");
		var set = new DataSet();
		set.Tables.Add(count);
		set.Tables.Add(rows);
		return set;
	}

	private static AuditLogArchiveController Controller(OrganizationServiceFakes fakes, UserInfo? signedIn)
	{
		if (signedIn != null)
			fakes.On("GetCurrentLoggedPeer", signedIn);
		var context = signedIn == null ? Request() : Request(Claims(signedIn, PeerPermContext.Customer));
		return new AuditLogArchiveController(fakes.Provider, new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = context }, fakes.Provider));
	}

	[Fact]
	public async Task The_page_query_falls_back_to_the_signed_in_user_and_is_built_from_the_filter()
	{
		var fakes = new OrganizationServiceFakes().On("GetAuditLogRecordsPaged", Page(31));
		var filter = new AuditLogArchiveTablePagedFilter
		{
			ItemName = "web", SortColumn = AuditLogViewColumns.SeverityId, SortDirection = OrderDirection.Asc, PageIndex = 2, PageSize = 10,
		};

		var page = await Controller(fakes, new UserInfo { UserId = 7, Username = "alice" }).GetAuditLogRecordsPaged(filter);

		var args = fakes.ArgsOf("GetAuditLogRecordsPaged");
		Assert.Equal(7, args[0]);
		Assert.Equal("%web%", args[3]);
		Assert.Equal(("SeverityId ASC", 20, 10), ((string)args[10], (int)args[11], (int)args[12]));
		Assert.Equal(31, page.Total);
		var row = Assert.Single(page.Data);
		Assert.Equal(("r1", AuditLogSeverityUi.Error, 4, 7, "<log/>"), (row.RecordId, row.Severity, row.ItemId, row.UserId, row.ExecutionLogXml));

		// A chosen user is kept; without one and nobody signed in the request is refused.
		var chosen = new OrganizationServiceFakes().On("GetAuditLogRecordsPaged", Page(1));
		await Controller(chosen, new UserInfo { UserId = 7, Username = "alice" }).GetAuditLogRecordsPaged(new AuditLogArchiveTablePagedFilter { UserId = 12 });
		Assert.Equal(12, chosen.ArgsOf("GetAuditLogRecordsPaged")[0]);
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() =>
			Controller(new OrganizationServiceFakes(), null).GetAuditLogRecordsPaged(new AuditLogArchiveTablePagedFilter()));
	}
}
