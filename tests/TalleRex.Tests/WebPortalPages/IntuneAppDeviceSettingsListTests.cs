using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An Intune app's device settings (053): the organization's device settings are listed by name without the
/// default one, a setting whose device group is off cannot be assigned, and ticking a setting adds it to the app's
/// assigned settings.</summary>
public class IntuneAppDeviceSettingsListTests
{
	[Fact]
	public async Task SettingsAreListedByName_WithoutTheDefault_AndTickingOneAssignsIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name == nameof(IDevicesController.GetWinAgentSettingsDataSource)
			? Task.FromResult(new WinAgentSettingsModel[]
			{
				new() { Id = 2, Name = "Servers", Type = WinAgentSettingsTypeUi.Server, DevicesGroupEnabled = true },
				new() { Id = 1, Name = "Default", Type = WinAgentSettingsTypeUi.Default, DevicesGroupEnabled = true },
				new() { Id = 3, Name = "Accounting PCs", Type = WinAgentSettingsTypeUi.Workstation, DevicesGroupEnabled = true },
				new() { Id = 4, Name = "Kiosks", Type = WinAgentSettingsTypeUi.Custom, DevicesGroupEnabled = false },
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(devices);
		var assigned = new List<int> { 2 };
		List<int>? changed = null;

		var cut = context.Render<IntuneAppDeviceSettingsList>(p => p.Add(x => x.OrgItemId, 5).Add(x => x.AssignedSettingIds, assigned)
			.Add(x => x.AssignedSettingIdsChanged, (List<int> ids) => changed = ids));

		cut.WaitForAssertion(() => Assert.Equal(3, Rows(cut).Count));
		Assert.Equal(["Accounting PCs", "Kiosks", "Servers"], Rows(cut).Select(r => r.QuerySelector("a")!.TextContent.Trim()));
		Assert.Equal([false, false, true], Rows(cut).Select(r => r.QuerySelector("input[type=checkbox]")!.HasAttribute("checked")));
		Assert.Equal([false, true, false], Rows(cut).Select(r => r.QuerySelector("input[type=checkbox]")!.HasAttribute("disabled")));
		Assert.Equal(5, fake.Calls.Single().Args[0]);

		await Rows(cut)[0].QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });

		Assert.Equal([2, 3], changed);
	}

	private static List<AngleSharp.Dom.IElement> Rows(IRenderedComponent<IntuneAppDeviceSettingsList> cut) =>
		cut.FindAll("tbody tr").Where(r => r.QuerySelector("input[type=checkbox]") is not null).ToList();
}
