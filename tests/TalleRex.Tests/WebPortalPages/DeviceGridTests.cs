using System.Linq.Expressions;
using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The devices grid (part 053): a picked property filter is sent with the grid's requests, and switching to
/// online devices only resets the status, band and property filters, so the property is no longer sent.</summary>
public class DeviceGridTests
{
	/// <summary>The client's device proxy is also cancellable; the grid asks for its pages through that side.</summary>
	public interface ICancellableDevices : IDevicesController, ICancellableProxy<IDevicesController>;

	[Fact]
	public async Task SwitchingToOnlineOnly_DropsThePickedPropertyFilter()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<DeviceActions>();
		context.ComponentFactories.AddStub<DevicesReportsGeneral>();
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin" })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((_, _) => Task.FromResult(Array.Empty<OrgUi>())).Controller);
		ICancellableDevices devices = null!;
		(devices, var fake) = ControllerFake.Create<ICancellableDevices>((name, args) => name switch
		{
			nameof(IDevicesController.GetDownloadAgentUrl) or nameof(IDevicesController.GetLatestAgentVersionNumber) => Task.FromResult<string?>(null),
			nameof(IDevicesController.GetDevicesFilters) => Task.FromResult(new DeviceFiltersModel
			{
				StatusFilter = [],
				PropertyFilter = [new DevicePropertyDropdownModelUi { Name = "FriendlyName", Value = DevicePropertyFilterUi.FriendlyName, Count = 2, Items = [] }]
			}),
			nameof(IDevicesController.GetDevicesOrgLocations) => Task.FromResult(Array.Empty<OrganizationLocationUi>()),
			nameof(IDevicesController.GetDevicesPaged) => Task.FromResult(new TablePagedDataUi<DeviceRow> { Data = [], Total = 0 }),
			nameof(ICancellableDevices.Cancellable) => ((LambdaExpression)args[0]!).Compile().DynamicInvoke(devices),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton<IDevicesController>(devices);
		DeviceTablePagedFilter LastFilter() => (DeviceTablePagedFilter)fake.Calls.Last(c => c.Name == nameof(IDevicesController.GetDevicesFilters)).Args[0]!;

		var cut = context.Render<DeviceGrid>();
		IRenderedComponent<DropdownSelector<string>> Properties() => cut.FindComponents<DropdownSelector<string>>().First(d => d.Instance.DefaultLabel == "AllProperties");
		cut.WaitForAssertion(() => Assert.Contains(Properties().Instance.Items, i => i.Key == "FriendlyName"));
		await cut.InvokeAsync(() => Properties().Instance.OnItemSelected.InvokeAsync("FriendlyName"));
		Assert.Equal((DevicePropertyFilterUi.FriendlyName, "FriendlyName"), (LastFilter().PropertyFilter.Value, LastFilter().PropertyFilter.Name));

		await cut.FindAll(".custom-checkbox").First(d => d.TextContent.Contains("OnlineOnly")).QuerySelector("input")!.ChangeAsync(new() { Value = true });

		cut.WaitForAssertion(() => Assert.True(LastFilter().IsOnlineOnly));
		Assert.Null(LastFilter().PropertyFilter.Name);
	}
}
