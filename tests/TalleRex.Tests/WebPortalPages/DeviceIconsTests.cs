using Bunit;
using Bunit.TestDoubles;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A device row's icons (part 053): a failed Veeam connection shows in red with its message, an Office that
/// is not Microsoft 365 is named by its edition from the version, and a device Intune finds not compliant is
/// flagged in red, in that order.</summary>
public class DeviceIconsTests
{
	[Fact]
	public async Task AFailedVeeamAnOldOfficeAndANonCompliantDeviceShowAsSuch()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<DeviceIconTooltip>();
		var device = new DeviceRow
		{
			VeeamEnabled = true,
			VeeamLastConnectResult = false,
			VeeamLastConnectMessage = "timeout",
			Applications = [new AppUi { Name = "Microsoft Office Professional Plus 2013", Version = "15.0.4569.1506" }],
			IntuneCompliantStatus = IntuneCompliantStatusUi.NotCompliant,
		};

		var cut = context.Render<DeviceIcons>(p => p.Add(x => x.Device, device).Add(x => x.UserId, 3));

		var icons = cut.FindComponents<Stub<DeviceIconTooltip>>().Select(s => s.Instance.Parameters.Get(x => x.IconModel)).ToList();
		Assert.Equal(["brilalin-veeam", "brilalin-office365", "brilalin-device"], icons.Select(i => i.Icon));
		Assert.Equal(("Error: timeout", ColorStyle.Danger), (icons[0].Title, icons[0].ColorStyle));
		Assert.Equal("Office2013", icons[1].Title);
		Assert.Equal(ColorStyle.Danger, icons[2].ColorStyle);
	}
}
