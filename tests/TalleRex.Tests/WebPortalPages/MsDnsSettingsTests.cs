using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft DNS service settings (016, service settings components): besides the service's own fields,
/// the save sends the secondary DNS services and the name servers kept by their editors.</summary>
public class MsDnsSettingsTests
{
	[Fact]
	public async Task TheSaveSendsTheOwnFieldsWithTheSecondaryServicesAndNameServers()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<SelectIPAddress>();
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string>
			{
				["responsibleperson"] = "hostmaster",
				["secondarydnsservices"] = "9",
				["nameservers"] = "ns1.test;ns2.test"
			}),
			nameof(IServiceController.GetServicesByGroupNameForDropdown) => Task.FromResult(new Dictionary<int, string> { [9] = "DNS two" }),
			nameof(IServiceController.UpdateServiceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<MsDnsSettings>(p => p.Add(x => x.ServiceId, 3));
		cut.WaitForElement("input[value='hostmaster']").Change("dns-admin");

		Assert.True(await cut.InvokeAsync(() => cut.Instance.UpdateSettings()));

		var saved = (Dictionary<string, string>)fake.Calls.Single(c => c.Name == nameof(IServiceController.UpdateServiceSettings)).Args[1]!;
		Assert.Equal(("dns-admin", "9", "ns1.test;ns2.test"), (saved["responsibleperson"], saved["secondarydnsservices"], saved["nameservers"]));
	}
}
