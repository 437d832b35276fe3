using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The add-server page (016) starts from its resource defaults, whose URL must be a full address, and
/// saves the server only once a password is given.</summary>
public class AddServerPageTests : BunitContext, IAsyncLifetime
{
	Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

	// The password block holds a JS object that only disposes asynchronously.
	Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

	[Fact]
	public void TheDefaultServer_IsSavedOnlyWithAPassword()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IServerController>((name, _) => Task.CompletedTask);
		Services.AddSingleton(controller);
		ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));

		var cut = Render<AddServer>();

		cut.Find("form").Submit();
		Assert.Empty(fake.Calls);
		cut.FindAll("input[type=password]")[0].Input("Secret#2024x");
		cut.FindAll("input[type=password]")[1].Input("Secret#2024x");
		cut.Find("form").Submit();
		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		var server = Assert.IsType<AddServerEntryUi>(fake.Calls[0].Args[0]);
		Assert.Equal(new Uri("http://127.0.0.1:5101"), server.ServerUrl);
		Assert.Equal("Secret#2024x", server.Password);
	}
}
