using System.Data;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The servers list has one entry per server, in the listed order, each with the services of that
/// server only; no list from the Enterprise Server gives an empty one.
/// </summary>
public class ServerInfoControllerTests
{
	[Fact]
	public async Task Each_server_gets_its_own_services()
	{
		var data = new DataSet();
		var servers = data.Tables.Add();
		servers.Columns.Add("ServerId", typeof(int));
		servers.Columns.Add("ServerName", typeof(string));
		servers.Columns.Add("Comments", typeof(string));
		servers.Rows.Add(2, "web01", "front");
		servers.Rows.Add(1, "sql01", DBNull.Value);
		var services = data.Tables.Add();
		services.Columns.Add("ServerId", typeof(int));
		services.Columns.Add("ServiceId", typeof(int));
		services.Columns.Add("ServiceName", typeof(string));
		services.Rows.Add(1, 10, "SQL Server");
		services.Rows.Add(2, 20, "IIS");
		services.Rows.Add(2, 21, "FTP");
		var fakes = new OrganizationServiceFakes().On("GetRawServers", data);

		var list = await new ServerInfoController(fakes.Provider, null!).GetServersList();

		Assert.Equal([(2, "web01", "front"), (1, "sql01", "")], list.Select(s => (s.ServerId, s.ServerName, s.Comments)));
		Assert.Equal(new Dictionary<int, string> { [20] = "IIS", [21] = "FTP" }, list[0].ServerServices);
		Assert.Equal(new Dictionary<int, string> { [10] = "SQL Server" }, list[1].ServerServices);

		Assert.Empty(await new ServerInfoController(new OrganizationServiceFakes().Provider, null!).GetServersList());
	}
}
