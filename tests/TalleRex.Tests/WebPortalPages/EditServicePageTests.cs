using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Servers (016), the edit-service page: Save and Exit sends the service's fields only when one was changed,
/// and when the install reports messages it shows them and stays on the page; a clean install returns to the server.</summary>
public class EditServicePageTests
{
	[Fact]
	public async Task SendsOnlyChangedFields_AndStaysWhileTheInstallReportsMessages()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<GlobalDNSRecords>();
		var installs = new Queue<string[]>([["Port 21 is already in use"], []]);
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceInfo) => Task.FromResult<ServiceInfoEntryUi?>(new ServiceInfoEntryUi { ServiceId = 8, ServerId = 3, ServiceName = "FTP", ProviderName = "MS FTP", ProviderEditorControl = "" }),
			nameof(IServiceController.UpdateService) => Task.CompletedTask,
			nameof(IServiceController.InstallService) => Task.FromResult(installs.Dequeue()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/settings/servers/edit-service?serviceId=8&id=3");

		var cut = context.Render<EditService>();
		cut.WaitForAssertion(() => Assert.Contains("MS FTP", cut.Markup));
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "SaveAndExit").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains("Port 21 is already in use", cut.Markup));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IServiceController.UpdateService));
		Assert.Contains("edit-service", navigation.Uri);

		cut.Find("input").Change("FTP main");
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "SaveAndExit").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains("settings/servers/edit-server?id=3", navigation.Uri));
		Assert.Equal("FTP main", ((ServiceInfoEntryUi)Assert.Single(fake.Calls, c => c.Name == nameof(IServiceController.UpdateService)).Args[0]!).ServiceName);
	}
}
