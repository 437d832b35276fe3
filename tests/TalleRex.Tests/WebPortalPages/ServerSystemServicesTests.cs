using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Server tools (016), the system services page: each service offers the actions its state allows (start
/// when stopped, stop only where the service can stop), and an action sends the new state for that service.</summary>
public class ServerSystemServicesTests
{
	[Fact]
	public async Task ServicesOfferTheActionsTheirStateAllows_AndStartSendsStarted()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (info, _) = ControllerFake.Create<IServerInfoController>((_, _) => Task.FromResult("web01"));
		var (services, fake) = ControllerFake.Create<ISystemServicesController>((name, _) => name switch
		{
			nameof(ISystemServicesController.GetSystemServices) => Task.FromResult(new TablePagedDataUi<SystemServicesEntryUi>
			{
				Total = 3,
				Data =
				[
					new() { Id = "spooler", Name = "Print Spooler", Status = SystemServiceStatusEntryUi.Stopped, CanStop = true },
					new() { Id = "rpcss", Name = "Remote Procedure Call", Status = SystemServiceStatusEntryUi.Started, CanStop = false },
					new() { Id = "w3svc", Name = "World Wide Web", Status = SystemServiceStatusEntryUi.Started, CanStop = true }
				]
			}),
			nameof(ISystemServicesController.ChangeSystemServiceStatus) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(info);
		context.Services.AddSingleton(services);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/settings/servers/server-tools/system-services?id=3");

		var cut = context.Render<SystemServices>();
		cut.WaitForAssertion(() => Assert.Contains("World Wide Web", cut.Markup));
		string[] Actions(string service) => cut.FindAll("tr").First(r => r.TextContent.Contains(service))
			.QuerySelectorAll("[title]").Select(e => e.GetAttribute("title")!).ToArray();
		Assert.Equal(["StartButton"], Actions("Print Spooler"));
		Assert.Equal([], Actions("Remote Procedure Call"));
		Assert.Equal(["StopButton"], Actions("World Wide Web"));

		await cut.FindAll("tr").First(r => r.TextContent.Contains("Print Spooler")).QuerySelector("[title=StartButton]")!.ClickAsync(new());

		var change = Assert.Single(fake.Calls, c => c.Name == nameof(ISystemServicesController.ChangeSystemServiceStatus));
		Assert.Equal([3, "spooler", SystemServiceStatusEntryUi.Started], change.Args);
	}
}
