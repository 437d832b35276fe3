using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The MS FTP 10 service settings (016, service settings components): the FTP sites are offered after the
/// default site, the hosted organization services after "select service" (-1); the Active Directory FTP root is asked
/// for only while the Active Directory site is chosen, and the site chosen is saved.</summary>
public class MsFtp10SettingsTests
{
	[Fact]
	public async Task TheAdRootIsAskedOnlyForTheActiveDirectorySite()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<SelectIPAddress>();
		var (services, fake) = ControllerFake.Create<IServiceController>((name, args) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string> { ["siteid"] = "ActiveDirectory", ["usestoragespace"] = "True" }),
			nameof(IServiceController.GetFtpSitesForDropdown) => Task.FromResult(new Dictionary<string, string> { ["ActiveDirectory"] = "AD", ["ftp-1"] = "Public FTP" }),
			nameof(IServiceController.GetServicesByGroupNameForDropdown) => Task.FromResult(new Dictionary<int, string> { [12] = "Hosted Org" }),
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<MsFtp10Settings>(p => p.Add(x => x.ServiceId, 3));
		cut.WaitForAssertion(() => Assert.Contains("AdFtpRoot", cut.Markup));
		var sites = cut.FindComponents<Dropdown<string>>().Single();
		Assert.Equal(["DefaultSite", "ActiveDirectory", "ftp-1"], sites.Instance.Items.Select(i => i.Key));
		Assert.Equal([-1, 12], cut.FindComponents<Dropdown<int>>().Single().Instance.Items.Select(i => i.Key));
		Assert.Equal(new object?[] { ResourceGroupsUi.HostedOrganizations }, fake.Calls.Single(c => c.Name == nameof(IServiceController.GetServicesByGroupNameForDropdown)).Args);

		await cut.InvokeAsync(() => sites.Instance.SelectedKeyChanged.InvokeAsync("ftp-1"));
		cut.WaitForAssertion(() => Assert.DoesNotContain("AdFtpRoot", cut.Markup));
		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));

		var saved = (Dictionary<string, string>)fake.Calls.Single(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).Args[1]!;
		Assert.Equal("ftp-1", saved["siteid"]);
	}
}
