using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Hyper-V service settings (016): a stored empty private network format is the page's "Custom" choice, so
/// it is shown with its address and mask and saved again as empty.</summary>
public class HyperVSettingsTests
{
	[Fact]
	public async Task ACustomPrivateNetworkIsShownAndSavedAgainAsCustom()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, _) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string>
				{ ["privatenetworkformat"] = "", ["privateipaddress"] = "10.20.0.0", ["privatesubnetmask"] = "16" }),
			nameof(IServiceController.GetExternalSwitches) => Task.FromResult(new Dictionary<string, string>()),
			nameof(IServiceController.UnsetReplicaServer) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<HyperVSettings>(p => p.Add(x => x.ServiceId, 5));
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "10.20.0.0"));

		var saved = await cut.InvokeAsync(() => cut.Instance.GetSettingsDictionary());
		Assert.Equal(("", "10.20.0.0"), (saved["privatenetworkformat"], saved["privateipaddress"]));
	}
}
