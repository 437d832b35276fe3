using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The secondary DNS services of a DNS service's settings (053): every DNS service but the one edited is
/// offered, the stored comma-separated ids start chosen, and the choice is saved joined by commas.</summary>
public class SecondaryDnsServiceTests
{
	[Fact]
	public async Task TheEditedServiceIsNotOffered_AndTheChoiceIsSavedByIds()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (services, fake) = ControllerFake.Create<IServiceController>((name, _) => name == nameof(IServiceController.GetServicesByGroupNameForDropdown)
			? Task.FromResult(new Dictionary<int, string> { [4] = "DNS one", [7] = "DNS two", [9] = "DNS three" })
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(services);

		var cut = context.Render<SecondaryDnsService>(p => p.Add(x => x.ServiceId, 7)
			.Add(x => x.Settings, new Dictionary<string, string> { ["secondarydnsservices"] = "9" }));

		var select = cut.FindComponent<Select2<Select2Item, string>>();
		cut.WaitForAssertion(() => Assert.Equal(["4", "9"], select.Instance.Items!.Select(i => i.Value)));
		Assert.Equal(new object?[] { ResourceGroupsUi.DNS }, fake.Calls.Single().Args);
		Assert.Equal(["9"], select.Instance.SelectedValues!);

		await cut.InvokeAsync(() => select.Instance.SelectedValuesChanged.InvokeAsync(["4", "9"]));
		var saved = new Dictionary<string, string>();
		cut.Instance.SaveSettings(saved);

		Assert.Equal("4,9", saved["secondarydnsservices"]);
	}
}
