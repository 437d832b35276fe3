using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device's Firewall tab (053): it lists the profiles that the device reports, and a profile switched on a
/// device of the IoT hub becomes its twin's desired state, shown as pending until the agent reports it.</summary>
public class DeviceFirewallTests
{
	[Fact]
	public async Task SwitchingAProfile_SetsItsDesiredState_AndShowsItPending()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var status = new FirewallStatusUi { IsHomeOrWorkNetworksEnabledReported = true, IsPublicNetworksEnabledReported = true };
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, args) =>
		{
			switch (name)
			{
				case nameof(IDevicesController.GetDeviceFirewallStatus):
					return Task.FromResult<FirewallStatusUi?>(status);
				case nameof(IDevicesController.UpdateIoTDesiredProperties):
					status = new FirewallStatusUi { IsHomeOrWorkNetworksEnabledReported = true, IsPublicNetworksEnabledReported = true,
						IsPublicNetworksEnabledDesired = bool.Parse(((Dictionary<string, string>)args[1]!)["FirewallPublicNetworksStatus"]) };
					return Task.CompletedTask;
				default:
					throw new InvalidOperationException(name);
			}
		});
		context.Services.AddSingleton(devices);
		var user = new AuthUser { IsAuthenticated = true };

		var cut = context.Render<Firewall>(p => p.Add(x => x.DeviceId, 7).Add(x => x.IsIotEnabled, true).Add(x => x.User, user));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tr").Count));
		Assert.Equal(["HomeOrWorkNetwork", "PublicNetwork"], cut.FindAll("tr td:first-child").Select(td => td.TextContent));

		var publicSwitch = cut.FindComponents<CheckBox>()[1];
		await cut.InvokeAsync(() => publicSwitch.Instance.CheckedChanged.InvokeAsync(false));

		cut.WaitForAssertion(() => Assert.Contains("Pending: Disabled", cut.FindAll("tr")[1].TextContent));
		Assert.Equal(7, fake.Calls.Single(c => c.Name == nameof(IDevicesController.UpdateIoTDesiredProperties)).Args[0]);
	}
}
