using System.Data;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Controllers.Account;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The nested spaces summary: counts per status, and for active and suspended spaces with any count a
/// sample of their customers named "username (full name)", each once.
/// </summary>
public class PackageStatisticsControllerTests
{
	private static DataSet Set(params DataTable[] tables)
	{
		var set = new DataSet();
		set.Tables.AddRange(tables);
		return set;
	}

	private static DataTable Table(string[] columns, params object[][] rows)
	{
		var table = new DataTable();
		foreach (var column in columns)
			table.Columns.Add(column, column.EndsWith("Number") || column.EndsWith("ID") ? typeof(int) : typeof(string));
		foreach (var row in rows)
			table.Rows.Add(row);
		return table;
	}

	[Fact]
	public async Task Counts_come_per_status_and_customer_names_only_for_active_and_suspended_spaces_with_any()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetNestedPackagesSummary", Set(
				Table(["PackagesNumber"], [6]),
				Table(["StatusID", "PackagesNumber"], [1, 3], [2, 0], [3, 3])))
			.On("GetNestedPackagesPaged", Set(
				Table(["Total"]),
				Table(["Username", "FullName"], ["user1", " First User "], ["user1", "First User"], ["user2", "  "], [DBNull.Value, DBNull.Value])));

		var summary = await new PackageStatisticsController(fakes.Provider, null!, null!, null!).GetPackageNestedSummary(5);

		Assert.Equal(6, summary.All);
		Assert.Equal(new Dictionary<PackageStatusUi, int> { [PackageStatusUi.Active] = 3, [PackageStatusUi.Suspended] = 0, [PackageStatusUi.Cancelled] = 3 }, summary.ByStatus);
		// Only the active spaces are sampled: suspended has none and cancelled is never sampled.
		var query = Assert.Single(fakes.Calls, c => c.Name == "GetNestedPackagesPaged").Args;
		Assert.Equal((5, 1, 30), ((int)query[0], (int)query[3], (int)query[8]));
		Assert.Equal([PackageStatusUi.Active], summary.CustomersByStatus.Keys);
		Assert.Equal(["user1 (First User)", "user2", ""], summary.CustomersByStatus[PackageStatusUi.Active]);
	}
}
