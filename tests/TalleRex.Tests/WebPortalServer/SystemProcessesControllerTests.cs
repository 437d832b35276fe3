using TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A server's process list: filtered by a name part with its '%' wildcards stripped, and each
/// "name|command line" split into its name and a command line of at most 100 characters.
/// </summary>
public class SystemProcessesControllerTests
{
	[Fact]
	public async Task The_list_keeps_the_names_holding_the_filter_and_splits_off_the_command_line()
	{
		var fakes = new OrganizationServiceFakes().On("GetSystemProcesses", new[]
		{
			new SystemProcess { Pid = 1, Name = "SQLServr.exe|" + new string('x', 150) },
			new SystemProcess { Pid = 2, Name = "w3wp.exe|w3wp -ap Default" },
			new SystemProcess { Pid = 3, Name = null },
			new SystemProcess { Pid = 4, Name = "mysqld.exe" },
		});
		var controller = new SystemProcessesController(fakes.Provider, null!);

		// "%sql%" matches without regard to case; a process without a name is always kept.
		var page = await controller.GetSystemProcesses(9, "%sql%");
		Assert.Equal(3, page.Total);
		Assert.Equal([1, 3, 4], page.Data.Select(p => p.Pid));

		// The name is cut at '|' and the command line after it to 100 characters; no '|', no command line.
		Assert.Equal("SQLServr.exe", page.Data[0].Name);
		Assert.Equal(new string('x', 100), page.Data[0].CommandLine);
		Assert.Equal("mysqld.exe", page.Data[2].Name);
		Assert.Null(page.Data[2].CommandLine);

		// No filter: every process.
		Assert.Equal(4, (await controller.GetSystemProcesses(9, null)).Total);
	}
}
