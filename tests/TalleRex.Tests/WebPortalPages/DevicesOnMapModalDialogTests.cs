using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Components.LocationViewer;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The devices-on-map dialog (053): each device of a map point is listed with a status icon, an online device
/// in the success colour with its last check-in, an offline one in the danger colour with its last-seen time marked as
/// a warning; opening again lists only the new point's devices.</summary>
public class DevicesOnMapModalDialogTests
{
	[Fact]
	public async Task EachDeviceShowsItsStatus_AndANewOpenListsOnlyItsDevices()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var cut = context.Render<DevicesOnMapModalDialog>();

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(
		[
			new LocationPointItem { Title = "PC-1", Url = "/devices/1", Status = "Online" },
			new LocationPointItem { Title = "PC-2", Url = "/devices/2", Status = "Offline" },
		]));

		var icons = cut.FindAll(".device-icon");
		Assert.Equal(2, icons.Count);
		Assert.Contains("color-success", icons[0].QuerySelector("i")!.ClassName);
		Assert.Empty(icons[0].QuerySelectorAll(".danger"));
		Assert.Contains("color-danger", icons[1].QuerySelector("i")!.ClassName);
		Assert.Single(icons[1].QuerySelectorAll(".danger"));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog([new LocationPointItem { Title = "PC-3", Url = "/devices/3", Status = "Orphaned" }]));

		Assert.Equal(["PC-3 (Orphaned)"], cut.FindAll(".devices a").Select(a => a.TextContent.Trim()));
		Assert.Contains("color-primary", cut.Find(".device-icon i").ClassName);
	}
}
