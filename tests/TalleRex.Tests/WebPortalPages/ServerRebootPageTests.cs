using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A server's reboot tool (016): the reboot is sent for the page's server only once the operator accepts the
/// confirmation; a declined one sends nothing.</summary>
public class ServerRebootPageTests
{
	[Fact]
	public async Task TheRebootWaitsForConfirmation()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (servers, fake) = ControllerFake.Create<IServerInfoController>((name, _) => name switch
		{
			nameof(IServerInfoController.GetServerName) => Task.FromResult("web-01"),
			nameof(IServerInfoController.RebootServer) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(servers);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/settings/servers/server-tools/server-reboot?id=6");

		var cut = context.Render<ServerReboot>();
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IServerInfoController.GetServerName)));
		var reboot = () => cut.FindAll("button").Single(b => b.TextContent.Contains("RebootServer"));
		await reboot().ClickAsync(new());
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IServerInfoController.RebootServer));

		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		await reboot().ClickAsync(new());

		Assert.Equal([6], Assert.Single(fake.Calls, c => c.Name == nameof(IServerInfoController.RebootServer)).Args);
	}
}
