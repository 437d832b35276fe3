using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using NodaTime;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// DevicesController: a device profile's devices tab lists the profile's devices, each with its connect status read
/// from the settings of its own device type; a device is linked only to an asset of its organization's customer.
/// </summary>
public class DevicesControllerTests
{
	private static DevicesController Controller(OrganizationServiceFakes fakes)
	{
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
		var service = new DevicesService(fakes.Provider, null!, packages, new CacheService(new MemoryCache(new MemoryCacheOptions())), SystemClock.Instance);
		return new DevicesController(fakes.Provider, null!, service, packages, null!, null!, null!, null!);
	}

	[Fact]
	public async Task The_profiles_devices_tab_lists_its_devices_with_their_connect_status()
	{
		var now = DateTime.Now;
		var fakes = new OrganizationServiceFakes()
			.On("GetDevicesPagedByFilter", new DevicesPaged
			{
				Count = 2,
				Items =
				[
					new DeviceInfo { ID = 1, Name = "VM-01", ItemID = 7, SettingId = 3, DeviceType = DeviceType.AzureVM, LastHeartbeat = now.AddMinutes(-1) },
					new DeviceInfo { ID = 2, Name = "VM-02", ItemID = 7, SettingId = 3, DeviceType = DeviceType.AzureVM, LastHeartbeat = now.AddDays(-40) },
				],
			})
			.On("GetOrganizationDeviceSettingsBySettingId", new OrganizationDeviceSettings { NumberOfDaysBeforeOrphaned = 30 });

		var page = await Controller(fakes).GetSettingsPageDevicesPaged(new DeviceTablePagedFilter { OrgItemId = 7, SettingId = 3, FilterBands = [] });

		Assert.Equal(2, page.Total);
		Assert.Equal([("VM-01", DeviceConnectStatusUi.Online), ("VM-02", DeviceConnectStatusUi.Orphaned)], page.Data.Select(r => (r.Name, r.ConnectStatus)));
		// The rows carry the Ui device type; the profile's settings are read for the device's own type.
		Assert.Equal(new object[] { 7, 3, DeviceType.AzureVM }, fakes.Calls.First(c => c.Name == "GetOrganizationDeviceSettingsBySettingId").Args);
	}

	[Fact]
	public async Task A_device_links_only_to_an_asset_of_its_organizations_customer()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetDeviceById", new DeviceInfo { ID = 4, Name = "PC-04", ItemID = 7, DeviceType = DeviceType.Windows })
			.On("GetAssetManagerDeviceMapping", new AssetManagerDeviceMapping { AssetTypeId = 2, DeviceType = DeviceType.Windows, AssetManagerDeviceMappingProperty = [] })
			.On("GetAsset", new AssetManagerAsset { Id = 31, Name = "Laptop-1", AssetTypeId = 2, UserId = 9 })
			.On("GetOrganization", new Organization { UserId = 8 });
		var controller = Controller(fakes);

		var refused = await Assert.ThrowsAsync<InvalidOperationException>(() => controller.LinkAsset(4, 31));
		Assert.Contains("different customers", refused.Message);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "UpdateDeviceAssetId");

		fakes.On("GetOrganization", new Organization { UserId = 9 });
		await controller.LinkAsset(4, 31);
		Assert.Equal(new object[] { 4, 31 }, fakes.ArgsOf("UpdateDeviceAssetId"));
	}
}
