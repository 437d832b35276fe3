/*
 * Turns device data from the Windows agent proxy into UI models for device tables, migration
 * links, telemetry, ScreenConnect frames, status counts and firewall status. Each device's JSON
 * Info is parsed into AgentInfo, and device settings are looked up alongside it. Connection status
 * comes from comparing the last heartbeat with the injected clock's current time. Telemetry for a
 * device and period is cached for five minutes, while the other calls go to the proxy on every
 * request.
 */
using TalleRex.Base.Access;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using Newtonsoft.Json;


namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public partial class DevicesService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;
    private readonly AuthorizedUserProvider _authorizedUser;
    private readonly PackageContextService _packageContextService;
    private readonly CacheService _cacheService;
    /// <summary>
    /// Every "now" in this class is read from this clock rather than from system time.
    /// </summary>
    private readonly IClock _clock;

    public DevicesService(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser, PackageContextService packageContextService, CacheService cacheService, IClock clock)
    {
        _proxyProvider = proxyProvider;
        _authorizedUser = authorizedUser;
        _packageContextService = packageContextService;
        _cacheService = cacheService;
        _clock = clock;
    }

    /// <summary>
    /// Fetches one page of devices, then requests settings for the page before mapping rows. Total
    /// is the server's overall count, not the length of this page.
    /// </summary>
    public async Task<TablePagedDataUi<DeviceRow>> GetDeviseRows(DeviceTablePagedFilter filter)
    {
        ArgumentNullException.ThrowIfNull(filter, nameof(filter));

        var devicesPaged = await _proxyProvider.WindowsAgent.GetDevicesPagedByFilterAsync(filter.ToDevicesFilterPaged());

        // Devices that share an item, setting and device type share one settings request, so a
        // page of 50 devices with 3 such combinations makes 3 settings calls.
        var distinctIds = devicesPaged.Items
            .Select(d => (d.ItemID, d.SettingId, d.DeviceType))
            .Distinct()
            .ToArray();

        // All settings calls start here at once and run concurrently. Distinct above guarantees
        // ToDictionary sees no duplicate keys.
        var settingsTasks = distinctIds.ToDictionary(k => k, k => GetDeviceSettings(k.ItemID, k.SettingId, k.DeviceType));

        await Task.WhenAll(settingsTasks.Values);
        // Result does not block here because WhenAll has already completed, and if any settings
        // call faulted, the await above has already thrown.
        var settingsMap = settingsTasks.ToDictionary(kv => kv.Key, kv => kv.Value.Result);

        var rows = devicesPaged.Items.Select(device =>
        {
            var agentInfo = GetDeviceInfo(device);
            // The lookup always finds a key, because the map was built from these same Items.
            var settings = settingsMap[(device.ItemID, device.SettingId, device.DeviceType)];

            return MapToDeviceRow(device, agentInfo, settings);
        }).ToArray();

        return new TablePagedDataUi<DeviceRow>
        {
            Total = devicesPaged.Count,
            Data = rows
        };
    }

    /// <summary>
    /// Unlike the table rows, settings are awaited one device at a time with no de-duplication.
    /// </summary>
    public async Task<T2TMigrationDeviceLinkUi[]> GetT2TMigrationDevices(DeviceTablePagedFilter filter)
    {
        ArgumentNullException.ThrowIfNull(filter, nameof(filter));

        var devicesPaged = await _proxyProvider.WindowsAgent.GetDevicesPagedByFilterAsync(filter.ToDevicesFilterPaged());
        // The current instant is converted to the server's local wall-clock time before being
        // compared with LastHeartbeat.
        var now = _clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime;

        var results = new List<T2TMigrationDeviceLinkUi>(devicesPaged.Items.Length);

        foreach (var device in devicesPaged.Items)
        {
            var agentInfo = GetDeviceInfo(device);
            var settings = await GetDeviceSettings(device.ItemID, device.SettingId, device.DeviceType);
            var status = GetDeviceConnectStatusByTime(settings, device.LastHeartbeat, now);

            // Picks the first loaded user that is an org user and not deleted. A null LoadedUsers
            // list gives a null user and a null email.
            var user = device.LoadedUsers?.FirstOrDefault(u => u.IsOrgUser && u.IsDeletedOrgUser == false);

            results.Add(new T2TMigrationDeviceLinkUi
            {
                Id = device.ID,
                Guid = device.Guid,
                Name = device.FriendlyName ?? device.Name ?? string.Empty,
                ItemId = device.ItemID,
                PackageId = device.PackageId,
                ConnectStatus = status,
                LastHeartbeat = device.LastHeartbeat,
                ScreenConnectId = agentInfo?.SystemInfo?.ScreenConnectID,
                ScreenConnectIntegrationEnabled = settings.ScreenConnectIntegrationEnabled,
                CurrentUser = device.CurrentUser,
                DeviceUserIsAzureAd = device.DeviceUserIsAzureAd,
                LoadedUsers = device.LoadedUsers.ToArray(WebMapper.ToLoadedUserUi),
                UserEmail = user?.Email,
                UserPhone = null,
                AzureAdMigrationStatus = device.AzureAdMigrationStatus.MapEnum<AzureAdMigrationStatusUi>(),
                AzureAdMigrationStatusDescription = device.AzureAdMigrationStatusDescription
            });
        }

        return results.ToArray();
    }

    /// <summary>
    /// A heartbeat 600 seconds (10 minutes) old or newer is Online, and exactly 10 minutes still
    /// counts. Otherwise, with NumberOfDaysBeforeOrphaned at 30, a heartbeat 40 days old is
    /// Orphaned and one 5 days old is OutOfReach. Exactly 30 days gives OutOfReach because the
    /// comparison is strict.
    /// </summary>
    private DeviceConnectStatusUi GetDeviceConnectStatusByTime(OrganizationDeviceSettingsUi settings, DateTime lastHeartbeat, DateTime now)
    {
        if (lastHeartbeat.AddSeconds(600) >= now)
            return DeviceConnectStatusUi.Online;

        if (lastHeartbeat.AddDays(settings.NumberOfDaysBeforeOrphaned) < now)
            return DeviceConnectStatusUi.Orphaned;

        return DeviceConnectStatusUi.OutOfReach;
    }

    private static AgentInfo GetDeviceInfo(DeviceInfo device)
    {
        // Null or empty Info yields null. Malformed JSON makes JsonConvert throw, which fails the
        // caller's whole request.
        return string.IsNullOrEmpty(device.Info) ? null : JsonConvert.DeserializeObject<AgentInfo>(device.Info);
    }

    public async Task<string> GetScreenConnectFrameUrl(int deviceId, Guid deviceGuid, string screenConnectId, string clientIp)
    {
        // The signed-in user's Username is forwarded with the client IP so the proxy builds the
        // frame URL for that user.
        var user = await _authorizedUser.GetUser();
        var url = await _proxyProvider.WindowsAgent.GetScreenConnectFrameUrlAsync(deviceId, deviceGuid, screenConnectId, clientIp, user.Username);
        return url;
    }


    public async Task<TelemetryInfoUi[]> GetTelemetryInfo(int deviceId, TelemetryPeriod? telemetryPeriod)
    {
        // The period's text is appended directly after the device id. A null period contributes an
        // empty string, so device 12 with no period uses the key "TelemetryCache_12".
        var cacheKey = $"TelemetryCache_{deviceId}{telemetryPeriod.ToString()}";

        // Expiry is absolute, so an entry is refetched five minutes after creation however often
        // it is read. The factory runs only on a cache miss.
        var cacheResult = await _cacheService.GetOrCreateAbsoluteAsync(cacheKey, TimeSpan.FromMinutes(5), async () =>
        {
            // The window ends at the current UTC instant and starts one telemetry period earlier.
            var telemetryData = await _proxyProvider.WindowsAgent.GetTelemetryAsync(
                deviceId,
                _clock.GetCurrentInstant().ToDateTimeUtc() - GetTelemetryPeriod(telemetryPeriod),
                _clock.GetCurrentInstant().ToDateTimeUtc());

            return telemetryData.ToArray(WebMapper.ToTelemetryInfoUi);
        });

        return cacheResult;
    }

    public async Task<ScreenConnectTelemetryUi[]> GetTimeLineTelemetryData(Guid deviceGuid, string sessionId, TelemetryPeriod? telemetryPeriod)
    {
        // Not cached. A single clock reading serves as both the window end and the base for its
        // start.
        var chatNow = _clock.GetCurrentInstant().ToDateTimeUtc();
        var historyFrom = chatNow - GetTelemetryPeriod(telemetryPeriod);

        var telemetryDatao = await _proxyProvider.WindowsAgent.GetScreenConnectTimeLineTelemetryAsync(deviceGuid, sessionId, historyFrom, chatNow);

        return telemetryDatao.ToArray(WebMapper.ToScreenConnectTelemetryUi);
    }

    /// <summary>
    /// Copies every filter field and sets the property filter's Value to FriendlyName when none is
    /// given. Name stays null if the source has no property filter. A null filter throws on the
    /// first property read.
    /// </summary>
    private static DeviceTablePagedFilter CreateFacetFilter(DeviceTablePagedFilter filter) =>
        new DeviceTablePagedFilter()
        {
            FilterColumn = filter.FilterColumn,
            FilterValue = filter.FilterValue,
            OrderBy = filter.OrderBy,
            PageIndex = filter.PageIndex,
            PageSize = filter.PageSize,
            OrgItemId = filter.OrgItemId,
            Deleted = filter.Deleted,
            OrganizationLocationId = filter.OrganizationLocationId,
            SettingId = filter.SettingId,
            WithInfo = filter.WithInfo,
            IsOnlineOnly = filter.IsOnlineOnly,
            FilterStatus = filter.FilterStatus,
            PropertyFilter = new DevicePropertyFilterModelUi()
            {
                Name = filter.PropertyFilter?.Name,
                Value = filter.PropertyFilter?.Value ?? DevicePropertyFilterUi.FriendlyName
            }
        };

    public async Task<DeviceFiltersModel> GetDevicesStatusCount(DeviceTablePagedFilter filter)
    {
        var req = filter.ToDevicesFilterPaged();

        // Status counts use the same filter conversion as the paged queries, so they reflect the
        // same filtering as the table.
        var deviceStatusFilter = await _proxyProvider.WindowsAgent.GetDeviceGridStatusFiltersAsync(req);
        return new DeviceFiltersModel
        {
            StatusFilter = deviceStatusFilter?.ToDictionary(x => x.Key.MapEnum<DeviceFilterStatusUi>(), x => x.Value) ??
                           new Dictionary<DeviceFilterStatusUi, int>()
        };
    }

    public async Task<FirewallStatusUi> GetFirewallInfo(int deviceId)
    {
        // Loads a single device by id and combines its parsed agent info with its device twin.
        var device = await _proxyProvider.WindowsAgent.GetDeviceByIdAsync(deviceId, true);

        var agentInfo = GetDeviceInfo(device);
        var deviceTwin = await GetDeviceTwin(device);

        return GetFirewallInfo(deviceTwin, agentInfo);
    }

    private FirewallStatusUi GetFirewallInfo(DeviceTwin deviceTwin, AgentInfo agentInfo)
    {
        // The agent-reported firewall is used unless the twin has both its reported and desired
        // properties. A missing SystemInfo is treated like missing agent info.
        if (deviceTwin?.ReportedProperties == null || deviceTwin.DesiredProperties == null)
        {
            // The parentheses make the null-conditional chain yield null when agent info or
            // SystemInfo is missing, and that null is passed into the extension method.
            return (agentInfo?.SystemInfo?.Firewall).ToFirewallStatusUi();
        }

        // Once both property sets are present, the status comes only from the twin and the agent
        // info is not consulted.
        return deviceTwin.ToFirewallStatusUi();
    }
}
