using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ADSyncUsers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using AdSyncUsersPage = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ADSyncUsers.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The AD sync users pages (part 014): only the devices with AD sync get a tab; a device's panel opens the
/// first time its tab is chosen and stays (hidden) when another is chosen, and the spinner waits for its table.</summary>
public class AdSyncUsersIndexTests
{
	[Fact]
	public async Task OnlyAdSyncDevicesGetATab_AndAChosenDevicePanelWaitsForItsTable()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetDevicesPaged) => Task.FromResult(new TablePagedDataUi<DeviceRow>
			{
				Data =
				[
					new() { Id = 1, Name = "dc1", AdSyncEnabled = true },
					new() { Id = 2, Name = "pc2" },
					new() { Id = 3, Name = "dc3", AdSyncEnabled = true },
				],
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<DeviceTabInfo>();
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/organizations/organization/adsync-users?orgItemId=4&packageId=2");

		var cut = context.Render<AdSyncUsersPage>();
		cut.WaitForAssertion(() => cut.Find(".adsync-device-panel"));
		Assert.Equal([1, 3], cut.FindComponent<DropdownSelector<int>>().Instance.Items.Select(i => i.Key));
		Assert.Equal(4, ((DeviceTablePagedFilter)fake.Calls.Single().Args[0]!).OrgItemId);
		IReadOnlyList<IRenderedComponent<Stub<DeviceTabInfo>>> Panels() => cut.FindComponents<Stub<DeviceTabInfo>>();
		Assert.Equal([1], Panels().Select(p => p.Instance.Parameters.Get(x => x.DeviceId)));

		await cut.FindAll(".adsync-device-tabs a").Single(a => a.TextContent.Contains("dc3")).ClickAsync(new());
		Assert.Equal([1, 3], Panels().Select(p => p.Instance.Parameters.Get(x => x.DeviceId)));
		Assert.Equal(["is-inactive", "is-measuring"], cut.FindAll(".adsync-device-panel").Select(p => p.ClassList.Last()));
		Assert.NotEmpty(cut.FindAll(".adsync-device-pending"));

		await cut.InvokeAsync(() => Panels()[1].Instance.Parameters.Get(x => x.OnTableReady).InvokeAsync());
		Assert.Equal(["is-inactive", "is-ready"], cut.FindAll(".adsync-device-panel").Select(p => p.ClassList.Last()));
		Assert.Empty(cut.FindAll(".adsync-device-pending"));
	}
}
