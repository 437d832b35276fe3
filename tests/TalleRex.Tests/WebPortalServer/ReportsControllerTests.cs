using System.Data;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Server.Controllers.Reports;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The space reports read from the Enterprise Server's data sets: the disk space of resources that
/// report no bytes of their own is folded into the first resource group, and the overusage summary
/// lists a space only when exactly one usage row matches it and something was allocated.
/// </summary>
public class ReportsControllerTests
{
	private static ReportsController Controller(OrganizationServiceFakes fakes) =>
		new(fakes.Provider, null!, new Keys<OverusageDetailsReportUi>(), new Keys<OverusageDetailsReportUi>(), new Keys<OverusageRowUi>());

	private static DataTable Table(string name, params (string Name, Type Type)[] columns)
	{
		var table = new DataTable(name);
		foreach (var (column, type) in columns)
			table.Columns.Add(column, type);
		return table;
	}

	[Fact]
	public async Task Disk_space_of_byteless_resources_goes_to_the_first_group_and_the_total_keeps_every_row()
	{
		var rows = Table("Diskspace", ("GroupID", typeof(int)), ("GroupName", typeof(string)), ("Diskspace", typeof(long)), ("DiskspaceBytes", typeof(long)));
		rows.Rows.Add(1, "OS", 100L, 100L * 1024 * 1024);
		rows.Rows.Add(2, "Mail", 30L, -1L);
		rows.Rows.Add(3, "MsSQL", 20L, 20L * 1024 * 1024);
		var data = new DataSet();
		data.Tables.Add(rows);
		var fakes = new OrganizationServiceFakes().On("GetPackageDiskspace", data);

		var report = await Controller(fakes).GetDiskSpaceDetailsReport(5);

		// The Mail row (no bytes of its own) is folded into group 1 and leaves the list; the total counts it once.
		Assert.Equal(["OS", "MsSQL"], report.Rows.Select(r => r.Resource));
		Assert.Equal(130, report.Rows[0].Diskspace);
		Assert.Equal(100L * 1024 * 1024 - 1, report.Rows[0].DiskspaceBytes);
		Assert.Equal(150, report.DiskSpaceTotal);
	}

	[Fact]
	public async Task The_overusage_summary_lists_spaces_with_one_usage_row_and_an_allocation_with_their_status_name()
	{
		var spaces = Table("HostingSpace", ("HostingSpaceId", typeof(int)), ("HostingSpaceName", typeof(string)), ("ChildSpaceQuantity", typeof(int)),
			("HostingPlanId", typeof(int)), ("HostingPlanName", typeof(string)), ("HostingSpaceFullTreeName", typeof(string)),
			("Status", typeof(string)), ("UserId", typeof(int)), ("UserName", typeof(string)));
		spaces.Rows.Add(1, "one", 0, 7, "Plan", "root/one", "2", 9, "ann");
		spaces.Rows.Add(2, "two", 0, DBNull.Value, DBNull.Value, "root/two", "1", 9, "ann");
		spaces.Rows.Add(3, "three", 0, 7, "Plan", "root/three", "1", 9, "ann");
		spaces.Rows.Add(4, "four", 0, 7, "Plan", "root/four", "1", 9, "ann");
		var disk = Table("DiskspaceOverusage", ("HostingSpaceId", typeof(int)), ("Used", typeof(long)), ("Allocated", typeof(long)));
		disk.Rows.Add(1, 150L, 120L);
		disk.Rows.Add(2, 10L, 0L);
		disk.Rows.Add(3, 5L, 1L);
		disk.Rows.Add(3, 6L, 1L);
		var data = new DataSet();
		data.Tables.Add(spaces);
		data.Tables.Add(disk);
		var fakes = new OrganizationServiceFakes().On("GetOverusageSummaryReport", data);

		var report = await Controller(fakes).GetOverusageSummaryReport(9, 1, DateTime.Today, DateTime.Today);

		// Space 2 allocated nothing, space 3 has two usage rows, space 4 none: only space 1 is listed.
		var row = Assert.Single(report.DiskspaceOverusageRows);
		Assert.Equal(1, row.HostingSpaceId);
		Assert.Equal("30 (25%)", row.Overusage);
		Assert.Equal("Suspended", row.Status);
		// A report without bandwidth rows gives an empty list.
		Assert.Empty(report.BandwidthOverusageRows);
	}
}
