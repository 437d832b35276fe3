using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The IIS 10 service settings (the service page finds them by the provider's editor control "IIS10"): the
/// application pools of the server's IIS are listed, and the settings are saved with the pools the service makes.</summary>
public class IIS10SettingsTests
{
	[Fact]
	public async Task TheServersApplicationPoolsAreListedAndTheSettingsSaved()
	{
		Assert.Equal(typeof(IIS10Settings), ServiceSettingsComponentsHelper.GetProvider("IIS10"));
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<SelectIPAddress>();
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string> { ["webgroupname"] = "TRWebUsers", ["integratedaspnet40pool"] = "TR Integrated 4.0" }),
			nameof(IServiceController.GetAppPoolSettings) => Task.FromResult(new Dictionary<string, string> { ["DefaultAppPool"] = "ManagedRuntimeVersion=v4.0;State=Started" }),
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<IIS10Settings>(p => p.Add(x => x.ServiceId, 5));
		cut.WaitForAssertion(() => Assert.Contains("DefaultAppPool", cut.Find("table.app-pools").TextContent));
		Assert.Equal(new object?[] { 5 }, fake.Calls.Single(c => c.Name == nameof(IServiceController.GetAppPoolSettings)).Args);

		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));
		var saved = (Dictionary<string, string>)fake.Calls.Single(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).Args[1]!;
		Assert.Equal(("TRWebUsers", "TR Integrated 4.0"), (saved["webgroupname"], saved["integratedaspnet40pool"]));
	}
}
