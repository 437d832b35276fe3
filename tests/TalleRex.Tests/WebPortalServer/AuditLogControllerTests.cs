using System.Data;
using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using AuditLogTablePagedFilter = TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogTablePagedFilter;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The audit log: a query for no user is for the signed-in peer's effective user (its owner), the
/// records come with their severity and user name, and the customers list reads whether the user
/// is an administrator from the first table and the customers from the second.
/// </summary>
public class AuditLogControllerTests
{
	[Fact]
	public async Task No_user_means_the_effective_user_and_rows_keep_severity_user_name_and_customers()
	{
		var peer = new UserInfo { UserId = 20, Username = "peer", IsPeer = true, OwnerId = 9 };
		var customers = new DataSet();
		var admin = customers.Tables.Add();
		admin.Columns.Add("IsAdmin", typeof(bool));
		admin.Rows.Add(true);
		var rows = customers.Tables.Add();
		rows.Columns.Add("UserID", typeof(int));
		rows.Columns.Add("DisplayName", typeof(string));
		rows.Columns.Add("IsPeer", typeof(bool));
		rows.Rows.Add(4, "Contoso", false);
		rows.Rows.Add(5, DBNull.Value, true);
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", peer)
			.On("GetCurrentLoggedEffectiveUser", new UserInfo { UserId = 9, Username = "owner" })
			.On("GetAuditLogCustomers", customers)
			.On("GetAuditLogRecordsPaged", new AuditLogRecordsPaged
			{
				TotalCount = 31,
				Records = [new LogRecord { Id = 2, SeverityId = 2, Username = "owner", SourceName = "USER", TaskName = "UPDATE" }],
			});
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(peer, PeerPermContext.Customer)) }, fakes.Provider);
		var controller = new AuditLogController(fakes.Provider, authorized);

		var page = await controller.GetAuditLogRecordsPaged(new AuditLogTablePagedFilter { PageSize = 10, SourceName = "USER" });

		var query = (TalleRex.EnterpriseServer.Base.Log.AuditLogTablePagedFilter)fakes.ArgsOf("GetAuditLogRecordsPaged")[0];
		Assert.Equal((9, 10, "USER"), (query.UserId, query.PageSize, query.SourceName));
		Assert.Equal(31, page.Total);
		var row = Assert.Single(page.Data);
		Assert.Equal((2L, AuditLogSeverityUi.Error, "owner", "UPDATE"), (row.Id, row.Severity, row.UserName, row.TaskName));

		var list = await controller.GetAuditLogCustomers(9);
		Assert.True(list.IsAdmin);
		Assert.Equal([(4, "Contoso", false), (5, "", true)], list.Customers.Select(c => (c.UserId, c.DisplayName, c.IsPeer)));
	}
}
