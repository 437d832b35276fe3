using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualServers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Virtual servers (016), the edit page: removing services sends, once confirmed, the ids of the services
/// ticked across all groups, and only those.</summary>
public class VirtualServerEditTests
{
	[Fact]
	public async Task RemoveSelected_SendsTheTickedServicesOfEveryGroup()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var web = new GroupedVirtualServicesEntryUi { GroupId = 1, GroupName = "Web" };
		web.Services.Add(new GroupVirtualServiceEntryUi { ServiceId = 11, ServiceName = "IIS", ServerName = "web1" });
		web.Services.Add(new GroupVirtualServiceEntryUi { ServiceId = 12, ServiceName = "IIS", ServerName = "web2" });
		var mail = new GroupedVirtualServicesEntryUi { GroupId = 2, GroupName = "Mail" };
		mail.Services.Add(new GroupVirtualServiceEntryUi { ServiceId = 13, ServiceName = "SmarterMail", ServerName = "mx1" });
		var server = new VirtualServerInfoEntryUi { ServerId = 7, ServerName = "cluster" };
		server.GroupedServices.Add(web);
		server.GroupedServices.Add(mail);
		var (controller, fake) = ControllerFake.Create<IVirtualServersController>((name, _) => name switch
		{
			nameof(IVirtualServersController.GetVirtualServerInfo) => Task.FromResult<VirtualServerInfoEntryUi?>(server),
			nameof(IVirtualServersController.DeleteVirtualServices) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		context.Services.AddSingleton(ControllerFake.Create<IServerController>((_, _) => Task.FromResult(Array.Empty<GlobalDnsRecordUi>())).Controller);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/settings/virtual-servers/edit?id=7");

		var cut = context.Render<Edit>();
		cut.WaitForAssertion(() => Assert.Contains("SmarterMail (mx1)", cut.Markup));
		foreach (var service in new[] { "IIS (web2)", "SmarterMail (mx1)" })
			await cut.FindAll(".ml-6.service-row").First(r => r.TextContent.Contains(service)).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "RemoveSelected").ClickAsync(new());

		var delete = Assert.Single(fake.Calls, c => c.Name == nameof(IVirtualServersController.DeleteVirtualServices));
		Assert.Equal(7, delete.Args[0]);
		Assert.Equal([12, 13], (int[])delete.Args[1]!);
	}
}
