using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.LocationViewer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The devices map (066): devices at the same position share one marker that counts them by status and takes
/// the status most of them have; the location filter offers "all locations" first, then the locations by name.</summary>
public class DevicesMapPageTests
{
	[Fact]
	public async Task DevicesAtOnePositionShareAMarker_AndLocationsFollowAllLocations()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMapTokenProvider>((_, _) => Task.FromResult(new MapToken("token", DateTime.UtcNow.AddHours(1)))).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetDevicesOrgLocations) => Task.FromResult(new[]
			{
				new OrganizationLocationUi { Id = 3, LocationName = "Oslo" }, new OrganizationLocationUi { Id = 5, LocationName = "Berlin" }
			}),
			nameof(IDevicesController.GetDevicesLocations) => Task.FromResult(new[]
			{
				Device(59.9m, 10.7m, "Online", "pc-1"), Device(59.9m, 10.7m, "Offline", "pc-2"), Device(59.9m, 10.7m, "Offline", "pc-3"),
				Device(52.5m, 13.4m, "Online", "pc-4"),
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);

		var cut = context.Render<Map>();

		cut.WaitForAssertion(() => Assert.NotNull(cut.FindComponent<GeoLocationViewer>().Instance.Points));
		var points = cut.FindComponent<GeoLocationViewer>().Instance.Points!;
		Assert.Equal(["Offline 1/2 pc-1,pc-2,pc-3", "Online 1/0 pc-4"],
			points.Select(p => $"{p.Status} {p.Online}/{p.Offline} {string.Join(",", p.Items.Select(i => i.Title))}"));
		Assert.Equal([0, 5, 3], cut.FindComponent<DropdownSelector<int>>().Instance.Items.Select(i => i.Key));
	}

	private static Location Device(decimal latitude, decimal longitude, string status, string title) =>
		new() { GeoLocation = [latitude, longitude], Status = status, Items = [new LocationDetails { Title = title }] };
}
