using System.Data;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;
using TalleRex.EnterpriseServer.Base.Servers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Virtual servers: the Enterprise Server's two-table data sets are joined into servers with their
/// services and groups with theirs, each sorted by name; an update sends the groups only when there are
/// some and always redistributes the services.
/// </summary>
public class VirtualServersControllerTests
{
	// A data set of one table per (columns, rows).
	private static DataSet Tables(params (string[] Columns, object[][] Rows)[] tables)
	{
		var set = new DataSet();
		foreach (var (columns, rows) in tables)
		{
			var table = set.Tables.Add();
			foreach (var column in columns)
				table.Columns.Add(column);
			for (var i = 0; i < columns.Length; i++)
				table.Columns[i].DataType = rows.Length > 0 ? rows[0][i].GetType() : typeof(string);
			foreach (var row in rows)
				table.Rows.Add(row);
		}
		return set;
	}

	// Virtual server 5 with groups Web (2) and DNS (1); servers 3 and 4 offer services to add.
	private static (VirtualServersController, OrganizationServiceFakes) Controller()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetVirtualServers", Tables((["ServerID", "ServerName", "Comments", "ServicesNumber"], [[5, "Cluster", "", 3]])))
			.On("GetVirtualServices", Tables(
				(["GroupId", "GroupName", "BindDistributionToPrimary", "DistributionType", "IsClusterGroup"], [[2, "Web", true, 2, false], [1, "DNS", false, 1, true]]),
				(["GroupId", "ServiceId", "ServiceName", "ServerName", "ServerId"], [[2, 21, "IIS", "web1", 3], [1, 11, "Bind", "dns1", 4], [2, 22, "Apache", "web2", 4]])))
			.On("GetAvailableVirtualServices", Tables(
				(["ServerId", "ServerName", "Comments"], [[3, "web1", "first"], [4, "web2", "second"]]),
				(["ServerId", "ServiceId", "ServiceName"], [[4, 41, "Mail"], [3, 31, "IIS"], [4, 42, "Bind"]])));
		return (new VirtualServersController(fakes.Provider, null!), fakes);
	}

	[Fact]
	public async Task Data_sets_are_joined_into_servers_and_groups_with_their_services_sorted_by_name()
	{
		var (controller, _) = Controller();

		// A virtual server's groups by name, each with its own services by name.
		var server = Assert.Single(await controller.GetVirtualServers());
		Assert.Equal((5, "Cluster", 3), (server.ServerId, server.ServerName, server.ServicesNumber));
		Assert.Equal(["DNS", "Web"], server.GroupedServices.Select(g => g.GroupName));
		Assert.Equal(["Bind"], server.GroupedServices[0].Services.Select(s => s.ServiceName));
		Assert.Equal([(22, "web2"), (21, "web1")], server.GroupedServices[1].Services.Select(s => (s.ServiceId, s.ServerName)));
		Assert.True(server.GroupedServices[0].IsClusterGroup);

		// The services a server can take, by the server offering them.
		var available = await controller.GetAvailableVirtualServices(5);
		Assert.Equal(["web1", "web2"], available.Servers.Select(s => s.ServerName));
		Assert.Equal(["IIS"], available.Servers[0].Services.Select(s => s.ServiceName));
		Assert.Equal([42, 41], available.Servers[1].Services.Select(s => s.ServiceId));
	}

	[Fact]
	public async Task An_update_sends_the_groups_only_when_there_are_some_and_always_redistributes()
	{
		var (controller, fakes) = Controller();
		var entry = new VirtualServerInfoEntryUi { ServerId = 5, ServerName = "Cluster" };
		entry.GroupedServices.Add(new GroupedVirtualServicesEntryUi { GroupId = 2, GroupName = "Web", BindDistributionToPrimary = true, DistributionType = (DistributionType)2 });

		await controller.UpdateVirtualServer(entry);
		Assert.Equal((5, "Cluster"), (((ServerInfo)fakes.ArgsOf("UpdateVirtualServer")[0]).ServerId, ((ServerInfo)fakes.ArgsOf("UpdateVirtualServer")[0]).ServerName));
		Assert.Equal(5, fakes.ArgsOf("UpdateVirtualGroups")[0]);
		var group = Assert.Single((VirtualGroupInfo[])fakes.ArgsOf("UpdateVirtualGroups")[1]);
		Assert.Equal((2, "Web", true, (int?)2), (group.GroupId, group.GroupName, group.BindDistributionToPrimary, group.DistributionType));
		Assert.Equal(5, fakes.ArgsOf("DistributePackageServices")[0]);

		// No groups: the stored ones are left, the services still redistributed.
		(controller, fakes) = Controller();
		await controller.UpdateVirtualServer(new VirtualServerInfoEntryUi { ServerId = 5 });
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "UpdateVirtualGroups");
		Assert.Equal(5, fakes.ArgsOf("DistributePackageServices")[0]);
	}
}
