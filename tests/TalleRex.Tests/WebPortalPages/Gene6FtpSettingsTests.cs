using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Gene6 FTP service settings (service settings components): the site chosen in the dropdown is saved.</summary>
public class Gene6FtpSettingsTests
{
	[Fact]
	public async Task TheSiteChosenIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, fake) = ControllerFake.Create<IServiceController>((name, args) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string> { ["siteid"] = "site-1", ["logsfolder"] = "C:\\Logs" }),
			nameof(IServiceController.GetFtpSitesForDropdown) => Task.FromResult(new Dictionary<string, string> { ["site-1"] = "Main", ["site-2"] = "Public" }),
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<Gene6FtpSettings>(p => p.Add(x => x.ServiceId, 3));
		cut.WaitForAssertion(() => Assert.Single(cut.FindComponents<Dropdown<string>>()));
		var sites = cut.FindComponent<Dropdown<string>>();

		await cut.InvokeAsync(() => sites.Instance.SelectedKeyChanged.InvokeAsync("site-2"));
		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));

		var saved = (Dictionary<string, string>)fake.Calls.Single(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).Args[1]!;
		Assert.Equal("site-2", saved["siteid"]);
	}
}
