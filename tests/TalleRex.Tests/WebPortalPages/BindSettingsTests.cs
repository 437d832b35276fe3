using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Bind DNS service settings: each text setting has one editor, and the zones folder typed there is saved.</summary>
public class BindSettingsTests
{
	[Fact]
	public async Task EachTextSettingIsShownOnce_AndTheTypedZonesFolderIsSaved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<SelectIPAddress>();
		var stored = new Dictionary<string, string>
		{
			["allowzonetransfers"] = "10.0.0.2",
			["responsibleperson"] = "hostmaster",
			["bindconfigpath"] = "/etc/named.conf",
			["zonesfolderpath"] = "/var/named/zones",
			["zonefilenametemplate"] = "[DOMAIN_NAME].db",
			["bindreloadbatch"] = "/usr/sbin/rndc reload"
		};
		var (services, _) = ControllerFake.Create<IServiceController>((name, _) => name switch
		{
			nameof(IServiceController.GetServiceSettings) => Task.FromResult(new Dictionary<string, string>(stored)),
			nameof(IServiceController.GetServicesByGroupNameForDropdown) => Task.FromResult(new Dictionary<int, string>()),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(services);

		var cut = context.Render<BindSettings>(p => p.Add(x => x.ServiceId, 3).Add(x => x.ServerId, 1).Add(x => x.ProviderEditorControl, "Bind"));
		cut.WaitForElement("input[value='hostmaster']");

		foreach (var value in stored.Values)
			Assert.Single(cut.FindAll("input"), i => i.GetAttribute("value") == value);

		cut.Find("input[value='/var/named/zones']").Change("/srv/bind/zones");
		var saved = await cut.InvokeAsync(() => cut.Instance.GetSettingsDictionary());
		Assert.Equal("/srv/bind/zones", saved["zonesfolderpath"]);
	}
}
