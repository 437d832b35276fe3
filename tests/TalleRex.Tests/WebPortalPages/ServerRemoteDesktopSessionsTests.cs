using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServerTools;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Server tools (016), the remote desktop sessions page: resetting a session sends nothing until the user
/// confirms, and once confirmed resets that session on the page's server and lists the sessions anew.</summary>
public class ServerRemoteDesktopSessionsTests
{
	[Fact]
	public async Task AResetIsSentOnlyOnceConfirmed_ForThatSessionOnThePagesServer()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		var confirm = context.JSInterop.Setup<bool>("swalFire", _ => true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (sessions, fake) = ControllerFake.Create<IRemoteDesktopSessionsController>((name, _) => name switch
		{
			nameof(IRemoteDesktopSessionsController.GetRemoteDesktopSessions) => Task.FromResult(new RemoteDesktopSessionUi[]
			{
				new() { SessionId = 3, Username = "alice", Status = "Active" },
				new() { SessionId = 4, Username = "bob", Status = "Disconnected" }
			}),
			nameof(IRemoteDesktopSessionsController.ResetRemoteDesktopSession) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(sessions);
		context.Services.AddSingleton(ControllerFake.Create<IServerInfoController>((_, _) => Task.FromResult("RDS01")).Controller);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/settings/servers/server-tools/remote-desktop-sessions?id=12");

		var cut = context.Render<RemoteDesktopSessions>();
		cut.WaitForAssertion(() => Assert.Contains("bob", cut.Markup));
		int loads = fake.Calls.Count(c => c.Name == nameof(IRemoteDesktopSessionsController.GetRemoteDesktopSessions));

		confirm.SetResult(false);
		await cut.FindAll("tr").First(r => r.TextContent.Contains("bob")).QuerySelector("a[title=Reset]")!.ClickAsync(new());
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IRemoteDesktopSessionsController.ResetRemoteDesktopSession));

		confirm.SetResult(true);
		await cut.FindAll("tr").First(r => r.TextContent.Contains("bob")).QuerySelector("a[title=Reset]")!.ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Equal([12, 4], Assert.Single(fake.Calls, c => c.Name == nameof(IRemoteDesktopSessionsController.ResetRemoteDesktopSession)).Args));
		cut.WaitForAssertion(() => Assert.True(fake.Calls.Count(c => c.Name == nameof(IRemoteDesktopSessionsController.GetRemoteDesktopSessions)) > loads));
	}
}
