using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Server tools (016), the event viewer: the entries are asked for the log picked in the list (which the
/// server names once each, after a prompt), and clearing, once confirmed, clears that log on the page's server.</summary>
public class ServerEventViewerTests
{
	[Fact]
	public async Task ReadsAndClearsThePickedLog()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (viewer, fake) = ControllerFake.Create<IServerEventViewerController>((name, _) => name switch
		{
			nameof(IServerEventViewerController.GetLogNames) => Task.FromResult(new[] { "Application", "Security", "Security" }),
			nameof(IServerEventViewerController.GetSystemLogEntries) => Task.FromResult(new TablePagedDataUi<SystemLogEntryUi> { Total = 0, Data = [] }),
			nameof(IServerEventViewerController.ClearEventLog) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(viewer);
		context.Services.AddSingleton(ControllerFake.Create<IServerInfoController>((_, _) => Task.FromResult("WEB01")).Controller);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/settings/servers/server-tools/event-viewer?id=12");

		var cut = context.Render<EventViewer>();
		cut.WaitForAssertion(() => Assert.Contains("Select Event Log...", cut.Markup));
		var logs = cut.FindAll(".dropdown-menu").First(m => m.TextContent.Contains("Application")).QuerySelectorAll("a.dropdown-item").Select(a => a.TextContent.Trim()).ToList();
		Assert.Equal(["Select Event Log...", "Application", "Security"], logs);

		await cut.FindAll("a.dropdown-item").First(a => a.TextContent.Trim() == "Security").ClickAsync(new());
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Update").ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal("Security", ((EventViewerTablePagedFilter)fake.Calls.Last(c => c.Name == nameof(IServerEventViewerController.GetSystemLogEntries)).Args[1]!).LogName));

		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Clear Log").ClickAsync(new());
		Assert.Equal([12, "Security"], Assert.Single(fake.Calls, c => c.Name == nameof(IServerEventViewerController.ClearEventLog)).Args);
	}
}
