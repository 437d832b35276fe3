using System.Data;
using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The header search: hits are grouped per account and sorted by it, each account's home comes first
/// (made up when the search found none), and a hit without a colour takes its service level's.
/// </summary>
public class GlobalSearchControllerTests
{
	private static readonly object Null = DBNull.Value;

	// The hits table (the third of the set), one row per hit.
	private static DataSet Hits(params object[][] rows)
	{
		var table = new DataTable();
		foreach (var (name, type) in new[] { ("ColumnType", typeof(string)), ("TextSearch", typeof(string)), ("ItemID", typeof(int)),
			("UserID", typeof(int)), ("PackageID", typeof(int)), ("AccountID", typeof(int)), ("FullType", typeof(string)),
			("Username", typeof(string)), ("Fullname", typeof(string)), ("Color", typeof(string)), ("LevelID", typeof(int)) })
			table.Columns.Add(name, type);
		foreach (var row in rows)
			table.Rows.Add(row);
		var set = new DataSet();
		set.Tables.Add(new DataTable());
		set.Tables.Add(new DataTable());
		set.Tables.Add(table);
		return set;
	}

	[Fact]
	public async Task Hits_are_grouped_per_account_with_its_home_first_and_coloured_by_row_then_service_level()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetSupportServiceLevels", new[] { new ServiceLevel { LevelId = 2, Color = "FF0000" } })
			.On("GetTextSearchObject", Hits(
				["Domain", "bob.com", 4, 12, 30, Null, "Domain", "bob", "Bob B", Null, 2],
				["AccountHome", "Bob B", Null, 12, Null, Null, "AccountHome", "bob", "Bob B", Null, Null],
				["WebSite", "alice.org", 5, 11, 31, Null, "WebSite", "alice", "Alice A", "00FF00", 2]));
		// A peer searches within its owner's account.
		var peer = new UserInfo { UserId = 5, Username = "peer", IsPeer = true, OwnerId = 9 };
		fakes.On("GetCurrentLoggedPeer", peer);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(peer, default)) }, fakes.Provider);

		var groups = await new GlobalSearchController(new Keys<GlobalSearchController>(), fakes.Provider, authorized).Search("bo");

		Assert.Equal(new object[] { 9, "%bo%" }, fakes.ArgsOf("GetTextSearchObject"));
		Assert.Equal(["alice - Alice A", "bob - Bob B"], groups.Select(g => g.Title));
		// alice had no home hit: one is made from her first hit, in white, at the top.
		Assert.Equal(["Alice A [AccountHome]", "alice.org [WebSite]"], groups[0].Items.Select(i => i.Title));
		Assert.Equal(["FFFFFF", "00FF00"], groups[0].Items.Select(i => i.Color));
		// bob's own home hit moves up; a hit without colour takes its level's, or white without a level.
		Assert.Equal(["Bob B [AccountHome]", "bob.com [Domain]"], groups[1].Items.Select(i => i.Title));
		Assert.Equal(["FFFFFF", "FF0000"], groups[1].Items.Select(i => i.Color));
	}
}
