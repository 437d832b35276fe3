using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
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

	[Fact]
	public async Task SwitchingA2019ServerToReplicaMode_OffersItsCertificates()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string>()),
			nameof(IServiceController.GetExternalSwitches) => Task.FromResult(new Dictionary<string, string>()),
			nameof(IServiceController.GetReplicaServices) => Task.FromResult(new Dictionary<string, string>()),
			nameof(IServiceController.GetCertificates) => Task.FromResult(new Dictionary<string, string> { ["Host cert"] = "AB12" }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<HyperVSettings>(p => p.Add(x => x.ServiceId, 5).Add(x => x.ProviderEditorControl, "HyperV2019"));
		cut.WaitForAssertion(() => cut.Find("input[type=radio][value=ReplicaServer]"));

		cut.Find("input[type=radio][value=ReplicaServer]").Change(true);

		cut.WaitForAssertion(() => Assert.Contains(cut.FindComponents<Dropdown<string>>(),
			d => d.Instance.Items?.Any(i => (i.Key, i.Label) == ("AB12", "Host cert")) == true));
		Assert.Contains(fake.Calls, c => c.Name == nameof(IServiceController.GetCertificates));
	}
}
