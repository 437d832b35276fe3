using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Servers (016), the server edit page (written from its Razor output): it opens the server of its address.</summary>
public class EditServerPageTests
{
	[Fact]
	public async Task Opens_the_server_of_its_address()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<GlobalDNSRecords>();
		context.ComponentFactories.AddStub<ServerServices>();
		context.ComponentFactories.AddStub<ServerIpAddresses>();
		context.ComponentFactories.AddStub<ServerTools>();
		context.ComponentFactories.AddStub<ServerInfo>();
		var (servers, fake) = ControllerFake.Create<IServerController>((name, _) => name switch
		{
			nameof(IServerController.GetServerById) => Task.FromResult(new ServerInfoEntryUi { ServerId = 3, ServerName = "web01", ServerUrl = "http://web01:9003" }),
			_ => Task.CompletedTask
		});
		context.Services.AddSingleton(servers);
		context.Services.GetRequiredService<Bunit.TestDoubles.BunitNavigationManager>().NavigateTo("/settings/servers/edit-server?id=3");

		var cut = context.Render<EditServer>();
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "web01"));
		Assert.Equal(3, (int)fake.Calls.First(c => c.Name == nameof(IServerController.GetServerById)).Args[0]!);
	}
}
