using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's agent settings tab (053): the low drive space alert ticks every disk but the stored exclusions,
/// and saving sends the unticked disks as the exclusions; with AD sync off, the save is refused while remote AD users are
/// still mapped.</summary>
public class DeviceSettingsInfoTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task UntickedDisksAreSentAsExclusions_UnlessMappedAdUsersBlockTheSave(bool adUsersMapped)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<DeviceNotificationGroups>();
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetDeviceSettings) => Task.FromResult<DeviceSettingsUi?>(new DeviceSettingsUi { ExcludedLowSpaceDrives = ['D'] }),
			nameof(IDevicesController.GetDeviceBackupReportPolicy) => Task.FromResult<BackupReportPolicyUi?>(null),
			nameof(IDevicesController.GetDeviceAutoDeepDivePolicy) => Task.FromResult<DeviceAutoDeepDivePolicyUi?>(null),
			nameof(IDevicesController.GetDeviceProcessRing) => Task.FromResult<DeviceProcessRingInfoUi?>(null),
			nameof(IDevicesController.AnyMappedRemoteAdUser) => Task.FromResult(adUsersMapped),
			nameof(IDevicesController.SetDeviceSettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		var device = new DeviceInfoUi
		{
			Id = 11,
			Info = new AgentInfoUi { SystemInfo = new SystemInfoUi { DisksLogical = new DisksLogicalUi { Disks = [new() { Caption = "C:" }, new() { Caption = "D:" }, new() { Caption = "E:" }] } } }
		};

		var cut = context.Render<SettingsInfo>(p => p.Add(x => x.DeviceInfo, device));
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".disk-checkboxes input[type=checkbox]").Count));
		Assert.Equal([true, false, true], cut.FindAll(".disk-checkboxes input[type=checkbox]").Select(i => i.HasAttribute("checked")));

		await cut.FindAll(".disk-checkboxes input[type=checkbox]")[2].ChangeAsync(new() { Value = false });
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDevicesController.AnyMappedRemoteAdUser)));
		if (adUsersMapped)
		{
			cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "warning"));
			Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IDevicesController.SetDeviceSettings));
			return;
		}
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IDevicesController.SetDeviceSettings)));
		var saved = (DeviceSettingsUi)fake.Calls.Single(c => c.Name == nameof(IDevicesController.SetDeviceSettings)).Args[1]!;
		Assert.Equal(['D', 'E'], saved.ExcludedLowSpaceDrives);
	}
}
