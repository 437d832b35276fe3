using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using NodaTime;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's device list (the devices service behind DevicesController): the page's filter reaches the Enterprise Server's device query, and each device
/// shows as online, offline or orphaned by its last heartbeat against its profile's settings; a device's details
/// come only under its own guid.
/// </summary>
public class DevicesServiceTests
{
	[Fact]
	public async Task The_device_list_shows_each_device_with_its_connect_status_and_details_need_the_devices_guid()
	{
		var guid = Guid.NewGuid();
		var now = DateTime.Now;
		var fakes = new OrganizationServiceFakes()
			.On("GetDevicesPagedByFilter", new DevicesPaged
			{
				Count = 12,
				Items =
				[
					new DeviceInfo { ID = 1, Guid = guid, Name = "PC-01", ItemID = 7, SettingId = 3, LastHeartbeat = now.AddMinutes(-1) },
					new DeviceInfo { ID = 2, Guid = Guid.NewGuid(), Name = "PC-02", ItemID = 7, SettingId = 3, LastHeartbeat = now.AddDays(-5) },
					new DeviceInfo { ID = 3, Guid = Guid.NewGuid(), Name = "PC-03", ItemID = 7, SettingId = 3, LastHeartbeat = now.AddDays(-40) },
				],
			})
			.On("GetOrganizationDeviceSettingsBySettingId", new OrganizationDeviceSettings { NumberOfDaysBeforeOrphaned = 30 })
			.On("GetDeviceById", new DeviceInfo { ID = 1, Guid = guid, Name = "PC-01", ItemID = 7, SettingId = 3, LastHeartbeat = now });
		var packages = new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() });
		var service = new DevicesService(fakes.Provider, null!, packages, new CacheService(new MemoryCache(new MemoryCacheOptions())), SystemClock.Instance);

		var page = await service.GetDeviseRows(new DeviceTablePagedFilter { OrgItemId = 7, FilterBands = [] });

		Assert.Equal(12, page.Total);
		Assert.Equal([("PC-01", DeviceConnectStatusUi.Online), ("PC-02", DeviceConnectStatusUi.Offline), ("PC-03", DeviceConnectStatusUi.Orphaned)],
			page.Data.Select(r => (r.Name, r.ConnectStatus)));
		var query = (DevicesFilterPaged)fakes.ArgsOf("GetDevicesPagedByFilter")[0];
		Assert.Equal(7, query.OrgItemId);

		Assert.Equal("PC-01", (await service.GetDevice(guid, 1, 5, true)).Name);
		Assert.Null(await service.GetDevice(Guid.NewGuid(), 1, 5, true));
	}

	private static DevicesService Service(OrganizationServiceFakes fakes) => new(fakes.Provider, null!,
		new PackageContextService(fakes.Provider, new HttpContextAccessor { HttpContext = new DefaultHttpContext() }),
		new CacheService(new MemoryCache(new MemoryCacheOptions())), SystemClock.Instance);

	[Fact]
	public async Task A_device_whose_agent_reports_no_antivirus_is_listed_without_an_antivirus_status()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetDevicesPagedByFilter", new DevicesPaged
			{
				Count = 1,
				Items = [new DeviceInfo { ID = 1, Guid = Guid.NewGuid(), Name = "PC-01", ItemID = 7, SettingId = 3, LastHeartbeat = DateTime.Now, Info = "{\"SystemInfo\":{\"OS\":{\"Caption\":\"Windows 11 Pro\"}}}" }],
			})
			.On("GetOrganizationDeviceSettingsBySettingId", new OrganizationDeviceSettings { NumberOfDaysBeforeOrphaned = 30 });

		var row = Assert.Single((await Service(fakes).GetDeviseRows(new DeviceTablePagedFilter { OrgItemId = 7, FilterBands = [] })).Data);

		Assert.Equal(("Windows 11 Pro", null), (row.OperatingSystem, row.AntivirusStatus));
	}

	[Fact]
	public async Task A_telemetry_sample_without_drives_draws_its_cpu()
	{
		// As the Enterprise Server keeps the agent's sample: the arrays it had nothing for are left out.
		var fakes = new OrganizationServiceFakes().On("GetTelemetry", new[]
		{
			new TelemetryInfo { DeviceId = 4, Cpu = [new TelemetryInfo.CpuInfo { Name = "_Total", PercentUssage = 40 }], Memory = new() { TotalMb = 16384, InUseMb = 8192 } },
		});

		var sample = Assert.Single(await Service(fakes).GetTelemetryInfo(4, TelemetryPeriod.Every24Hours));

		Assert.Equal(40, Assert.Single(sample.Cpu).PercentUssage);
		Assert.Null(sample.Drive);
	}

	[Fact]
	public async Task A_profile_saved_to_download_and_install_on_a_day_and_time_hands_them_on_and_reads_them_back()
	{
		WinAgentSettings saved = null!;
		var fakes = new OrganizationServiceFakes().On("GetWinAgentSettingsDefault", new WinAgentSettings());
		fakes.Table["CreateOrUpdateWinAgentSettings"] = args => { saved = (WinAgentSettings)args[0]; return 5; };
		var service = Service(fakes);
		var model = await service.GetSettingsModel(0, 0, 0);
		model.WindowsUpdateSettings.Value = new WindowsUpdateSettingsUi
		{
			NoAutoUpdate = NoAutoUpdate.Disabled, AuOptions = WindowsUpdateOptionsUi.AutomaticallyDownloadAndInstall,
			ScheduledInstallDay = WindowsUpdateDayOfWeenUi.Wednesday, ScheduledInstallTime = 3,
		};

		await service.SaveSingleDevice(0, model, null, null);

		// The agent takes the key's JSON as it is kept: Windows' AUOptions 4 with its day and hour.
		var kept = JsonConvert.DeserializeObject<WindowsUpdateSettings>(saved[WinAgentSettingsKey.WindowsUpdateSettings].Value)!;
		Assert.Equal((4, 4, 3), ((int)kept.AuOptions!, (int)kept.ScheduledInstallDay!, kept.ScheduledInstallTime));
		fakes.On("GetWinAgentSettings", saved);
		var back = (await service.GetSettingsModel(5, 0, 0)).WindowsUpdateSettings.Value;
		// Loaded as Enabled, which the page shows as the Disabled it was saved with.
		Assert.Equal((NoAutoUpdate.Enabled, WindowsUpdateOptionsUi.AutomaticallyDownloadAndInstall, WindowsUpdateDayOfWeenUi.Wednesday, 3), (back.NoAutoUpdate, back.AuOptions, back.ScheduledInstallDay, back.ScheduledInstallTime));
	}
}
