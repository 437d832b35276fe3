using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using NodaTime;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization
{
    public partial class DevicesService: IScopedService
    {
        private async Task<DeviceTwin> GetDeviceTwin(DeviceInfo device)
        {
            // Devices without IoT enabled have no twin, so the proxy is not called.
            if (device == null || !device.IoTEnabled)
                return null;

            // Any failure from the twin fetch is swallowed and returns null, so one unreachable
            // device can't break a listing.
            try
            {
                return await _proxyProvider.WindowsAgent.GetIoTTwinAsync(device.ID);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one grid row. Settings are passed in so a list can reuse one settings lookup
        /// instead of loading them per device.
        /// </summary>
        private DeviceRow MapToDeviceRow(DeviceInfo device, AgentInfo agentInfo, OrganizationDeviceSettingsUi settings)
        {
            var deviceRow = device.ToDeviceRow();

            deviceRow.ConnectStatus = GetDeviceConnectStatusBySettings(settings, device.LastHeartbeat);
            deviceRow.AgentVersion = GetAgentVersion(agentInfo);
            deviceRow.LogicalDisks = GetDisksSpaceInfoBySettings(settings, device, agentInfo);
            deviceRow.ScreenConnectIntegrationEnabled = settings.ScreenConnectIntegrationEnabled;
            deviceRow.ScreenConnectId = agentInfo?.SystemInfo?.ScreenConnectID;
            deviceRow.UpdatesStatus = GetDeviceStatusBySettings(settings, device, agentInfo, false);
            deviceRow.SlaBreachReason = GetSlaBreachReason(settings, device, agentInfo);
            deviceRow.FirewallStatus =
                agentInfo?.SystemInfo?.Firewall == null ? null : agentInfo.SystemInfo.Firewall.ToFirewallStatusUi();
            deviceRow.AntivirusStatus = GetAntivirusStatus(agentInfo);
            deviceRow.OperatingSystem = GetOperationSystem(agentInfo);
            deviceRow.AzureAdJoined = AzureAdJoined(agentInfo);
            deviceRow.UnsignedDrivers = GetUnsignedDrivers(agentInfo);
            // Null entries in the application list are dropped. A missing list gives an empty
            // array, not null.
            deviceRow.Applications = device.Applications != null ? device
                .Applications
                .Where(a =>  a != null)
                .Select(x => new AppUi()
                {
                    Name = x.Name,
                    Version = x.Version,
                    Vendor = x.Vendor,
                    IntuneAppId = x.IntuneAppId,
                    WinAgentSettingsKey = x.WinAgentSettingsKey
                }).ToArray()
            : Array.Empty<AppUi>();

            return deviceRow;
        }

        private WsusServerStatus GetWsusServerStatus(AgentInfo agentInfo, WinAgentSettingsUi agentSettings)
        {
            var agent = agentInfo?.SystemInfo?.WsusServer;
            var wsusServerSetting = agentSettings.WsusServerUrl;

            // No update-server info from the agent means the status can't be known.
            if (agent == null)
                return WsusServerStatus.Unknown;

            if (!agent.IsWsusServerUsed)
                return WsusServerStatus.WsusDisabled;

            // The agent uses an update server but the settings hold no URL.
            if (string.IsNullOrEmpty(wsusServerSetting.Value))
                return WsusServerStatus.WsusEnabledWithEmptyValue;

            // URL compare ignores case. A configured URL that differs from the one the agent
            // reports maps to Unknown, the same as having no agent data.
            if (wsusServerSetting.Value.ToUpperInvariant() != agent.WsusServerUrl?.ToUpperInvariant())
                return WsusServerStatus.Unknown;

            return WsusServerStatus.Success;
        }

        private string GetPendingReboot(AgentInfo agentInfo)
        {
            return agentInfo?.SystemInfo?.System?.PendingReboot ?? string.Empty;
        }

        /// <summary>
        /// Each missing level of agent data gives null, not an empty array, so "unknown" stays
        /// apart from "no unsigned drivers".
        /// </summary>
        private string[] GetUnsignedDrivers(AgentInfo agentInfo)
        {
            if (agentInfo == null)
                return null;

            var systemInfo = agentInfo.SystemInfo;
            if (systemInfo == null)
                return null;

            var drivers = systemInfo.Drivers;
            if (drivers == null)
                return null;

            var driversInfo = drivers.Drivers;
            if (driversInfo == null)
                return null;

            return driversInfo
                .Where(x => !x.IsSigned)
                .Select(x => x.DeviceName)
                .ToArray();
        }

        private string GetAntivirusStatus(AgentInfo agentInfo)
        {
            return agentInfo?.SystemInfo?.Antivirus?.Status;
        }

        private static string GetOperationSystem(AgentInfo agentInfo)
        {
            return agentInfo?.SystemInfo?.OS?.Caption;
        }

        private static bool AzureAdJoined(AgentInfo info) => info?.SystemInfo?.System?.AzureAdJoined == true;
        private static bool LoggedInWithAzure(DeviceInfo device) => device.DeviceUserIsAzureAd;

        /// <summary>
        /// Only an explicit false counts; null info or an unknown result gives false.
        /// </summary>
        private bool AntiVirusNotOptimal(AgentInfo info) => info?.GetIsAntivirusOptimal() is false;

        /// <summary>
        /// Unlike the antivirus check, an unknown result (null info or null flag) counts as not
        /// optimal here.
        /// </summary>
        private bool FirewallNotOptimal(AgentInfo info) => info?.GetIsFirewallOptimal() is not true;

        /// <summary>
        /// Returns false, not outdated, when either version is missing or can't be parsed. This
        /// keeps bad version strings from raising an alert.
        /// </summary>
        private bool AgentsNotUpToDate(AgentInfo agentInfo, string lastVersion)
        {
            var currentVersion = GetAgentVersion(agentInfo);

            if (currentVersion is null || lastVersion is null)
                return false;

            try
            {
                return IsVersionOutdated(currentVersion, lastVersion);
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Compares by System.Version, so "1.10.0" is newer than "1.9.0". Strings with fewer than
        /// two parts or non-numeric parts throw, and the caller absorbs that.
        /// </summary>
        static bool IsVersionOutdated(string currentVersion, string lastVersion)
        {
            if (string.IsNullOrEmpty(currentVersion) || string.IsNullOrEmpty(lastVersion))
            {
                return false;
            }

            Version current = new Version(currentVersion);
            Version latest = new Version(lastVersion);

            int comparison = current.CompareTo(latest);

            return comparison < 0;
        }

        private async Task<bool> LowDriveSpace(DeviceInfo device, AgentInfo agentInfo)
        {
            var status = await GetDeviceFreeSpaceStatus(device, agentInfo);
            // Only Warning, the depleted case, reports low drive space. Error, the nearly depleted
            // case, and Unknown both give false.
            return status switch
            {
                DeviceSpaceStatusUi.Success => false,
                DeviceSpaceStatusUi.Warning => true,
                DeviceSpaceStatusUi.Error => false,
                _ => false
            };
        }

        private async Task<DiskInfo[]> GetDisksSpaceInfo(DeviceInfo device, AgentInfo agentInfo)
        {
            var settings = await GetDeviceSettings(device.ItemID, device.SettingId, device.DeviceType);

            return GetDisksSpaceInfoBySettings(settings, device, agentInfo);
        }

        /// <summary>
        /// Returns null, not an empty array, when the agent sent no disk list. Only disks the agent
        /// marks as selected are included.
        /// </summary>
        private static DiskInfo[] GetDisksSpaceInfoBySettings(OrganizationDeviceSettingsUi settings, DeviceInfo device, AgentInfo agentInfo)
        {
            if (agentInfo?.SystemInfo?.DisksLogical?.Disks == null)
                return null;

            var disks = agentInfo.SystemInfo.DisksLogical.Disks;

            var selectedDisks = disks
                .Where(x => x.IsDriveSelected)
                .ToArray();

            return selectedDisks
                .Select(y =>
                    new DiskInfo()
                    {
                        Name = y.Name,
                        FreeSpace = y.FreeSpace,
                        FreeSpacePercentagesFormatted = y.FreeSpacePercentagesFormatted,
                        FreeSpacePercentages = y.FreeSpacePercentages,
                        SelectedDriveSpaceThreshold = y.ComputedSelectedDriveSpaceThreshold,
                        DriveSpaceAlertIgnoreBytes = y.DriveSpaceAlertIgnoreBytes,
                        DefaultSystemDriveSpaceThreshold = device.DeviceType == DeviceType.Windows ? settings.DefaultSystemDriveSpaceThreshold : null,
                        DisableSystemDriveSpaceMonitoring = device.DeviceType == DeviceType.Windows ? settings.DisableSystemDriveSpaceMonitoring : null,
                        DefaultNonSystemDriveSpaceThreshold = device.DeviceType == DeviceType.Windows ? settings.DefaultNonSystemDriveSpaceThreshold : null,
                        DisableNonSystemDriveSpaceMonitoring = device.DeviceType == DeviceType.Windows ? settings.DisableNonSystemDriveSpaceMonitoring : null
                    })
                .ToArray();
        }

        private async Task<DeviceSpaceStatusUi> GetDeviceFreeSpaceStatus(DeviceInfo device, AgentInfo agentInfo)
        {
            var systemInfo = agentInfo?.SystemInfo;

            if (systemInfo?.DisksLogical?.Disks == null)
                return DeviceSpaceStatusUi.Unknown;

            var settings = await GetDeviceSettings(device.ItemID, device.SettingId, device.DeviceType);

            var disks = systemInfo.DisksLogical.Disks;

            var selectedDisks = disks
                .Where(d => d.IsDriveSelected)
                .ToArray();

            // A disk at or below its threshold counts as depleted, and the device maps to Warning.
            // A disk within 10 points above it counts as nearly depleted and maps to Error. With a
            // 15% threshold, 12% free gives Warning and 20% free gives Error.
            var hasDepleted = selectedDisks.Any(s => s.FreeSpacePercentages <= s.ComputedSelectedDriveSpaceThreshold);
            var hasNearlyDepleted = selectedDisks.Any(s => s.FreeSpacePercentages <= s.ComputedSelectedDriveSpaceThreshold + 10);

            if (hasDepleted)
                return DeviceSpaceStatusUi.Warning;

            if (hasNearlyDepleted)
                return DeviceSpaceStatusUi.Error;

            return DeviceSpaceStatusUi.Success;
        }

        public async Task<DeviceConnectStatusUi> GetDeviceConnectStatus(int itemId, int? settingId, DeviceType deviceType, DateTime lastHeartbeat)
        {
            var settings = await GetDeviceSettings(itemId, settingId, deviceType);

            return GetDeviceConnectStatusBySettings(settings, lastHeartbeat);
        }

        private DeviceConnectStatusUi GetDeviceConnectStatusBySettings(
            OrganizationDeviceSettingsUi settings,
            DateTime lastHeartbeat)
        {
            var currentTime = _clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime;

            // Heartbeat within the last 600 seconds (10 minutes) counts as online. The clock
            // instant is turned into local time, so the compare only holds if lastHeartbeat is
            // also stored in local time.
            if (lastHeartbeat.AddSeconds(600) >= currentTime)
                return DeviceConnectStatusUi.Online;

            // Past the online window, a device is offline until NumberOfDaysBeforeOrphaned days
            // after its last heartbeat, then orphaned. With 30 days, a heartbeat 31 days old gives
            // Orphaned.
            if (lastHeartbeat.AddDays(settings.NumberOfDaysBeforeOrphaned) >= currentTime)
                return DeviceConnectStatusUi.Offline;

            return DeviceConnectStatusUi.Orphaned;
        }

        /// <summary>
        /// itemId 0 means settings with no owning organization. Parent settings and the autopatch
        /// group name are loaded only when itemId is nonzero.
        /// </summary>
        public async Task<WinAgentSettingsUi> GetSettingsModel(int id, int itemId, int copyFromId)
        {
            var currentSettings = await LoadCurrentSettings(id, itemId, copyFromId);

            WinAgentSettings parentSettings = null;
            if (itemId != 0)
                parentSettings = await LoadParentSettings(currentSettings);

            var result = GetWinAgentSettings(itemId == 0, currentSettings, parentSettings);
            if (itemId != 0)
            {
                var organization = await _proxyProvider.Organizations.GetOrganizationAsync(itemId);
                result.AutopatchDevicesGroupName = WinAgentSettings.GetAutopatchDevicesGroupName(organization.OrganizationId, currentSettings);
            }

            return result;
        }

#if DEVICES_SERVICE_OTHER_VERSION // the profile save of another version (DevicesService.SingleDeviceSave SaveSingleDevice is this version's)
        /// <summary>
        /// The order matters. The change checks and the group-enabled snapshot read currentSettings
        /// before SaveSettings writes the model, so they compare the old values with the new ones.
        /// </summary>
        public async Task<int> SaveSettingsModel(int id, int? itemId, int copyFromId, WinAgentSettingsUi model, int packageId)
        {
            var currentSettings = await LoadCurrentSettings(id, itemId, copyFromId);

            WinAgentSettings parentSettings = null;
            if (itemId != 0)
                parentSettings = await LoadParentSettings(currentSettings);

            var existingDevicesGroupEnabled = WinAgentSettings.GetDevicesGroupEnabled(currentSettings, parentSettings);

            var profileUpdated = CheckIfIntuneComplianceChanged(
                currentSettings.DeviceComplianceTemplate,
                model.ComplianceTemplate);

            var intuneSettingsUpdated = CheckIfIntuneSettingsChanged(currentSettings.ApplicationDeviceConfigurationTemplate, model.ApplicationConfigurationTemplate);

            var (result, remoteUploadResult, winAgentSettingsUpdated, _) = await SaveSettings(id, itemId, copyFromId, model, packageId);

            // Agents are notified only when the save reports that agent settings changed.
            if (winAgentSettingsUpdated)
            {
                var indicators = model.ServiceEnhancementIndicators;
                await _proxyProvider.WindowsAgent
                    .UpdatedWinAgentSettingsAsync(itemId, indicators);
            }

            // Devices are flagged for an Intune refresh when the compliance template or the
            // configuration template differs from what was stored.
            if (profileUpdated || intuneSettingsUpdated)
                await _proxyProvider.WindowsAgent
                    .SetDevicesPendingIntuneUpdatesAsync(itemId);

            if (result < 0 && result < 0)
                await _proxyProvider.WindowsAgent
                    .AddSettingsLogAsync(itemId, remoteUploadResult);


            // The sync schedule is reconciled on every save, whether or not the group flag
            // changed.
            await SetDevicesGroupSyncTask(packageId, model.OrganizationId, model.DevicesGroupEnabled);

            return result;
        }

#endif
        /// <summary>
        /// Returns false when the new template is null and the old one isn't. Only settings in the
        /// existing template are checked, so a setting added only in the updated template is not
        /// detected.
        /// </summary>
        private bool CheckIfIntuneComplianceChanged(
            IntuneComplianceDeviceTemplate existing,
            IntuneComplianceDeviceTemplate updated)
        {
            if (existing == null && updated == null)
                return false;

            if (existing == null && updated != null)
                return true;

            if (existing != null && updated != null)
            {
                if (existing.IntuneComplianceAssignmentEnabled != updated.IntuneComplianceAssignmentEnabled ||
                    existing.IntuneComplianceProfileEnabled != updated.IntuneComplianceProfileEnabled)
                    return true;

                foreach (var existingSetting in existing.Settings)
                {
                    var updatedProfile = updated.Settings.FirstOrDefault(s => s.SettingId == existingSetting.SettingId);
                    if (updatedProfile == null || existingSetting.SettingValue != updatedProfile.SettingValue)
                        return true;
                }
            }

            return false;
        }

        private bool CheckIfIntuneSettingsChanged(
            DeviceIntuneSettings existing,
            DeviceIntuneSettings updated)
        {
            if (existing == null && updated == null)
                return false;

            if (existing == null && updated != null)
                return true;

            if (existing != null && updated != null)
            {
                if (existing.IntuneAssignmentEnabled != updated.IntuneAssignmentEnabled ||
                    existing.IntuneProfileEnabled != updated.IntuneProfileEnabled)
                    return true;

                // Keys are compared in both directions first. That guarantees the indexer lookups
                // in the value checks below can't throw for a missing key.
                if (existing.SelectSettings.Any(s => !updated.SelectSettings.ContainsKey(s.Key))
                    || updated.SelectSettings.Any(s => !existing.SelectSettings.ContainsKey(s.Key))
                    || existing.TextSettings.Any(s => !updated.TextSettings.ContainsKey(s.Key))
                    || updated.TextSettings.Any(s => !existing.TextSettings.ContainsKey(s.Key))
                    || existing.ToggleSettings.Any(s => !updated.ToggleSettings.ContainsKey(s.Key))
                    || updated.ToggleSettings.Any(s => !existing.ToggleSettings.ContainsKey(s.Key)))
                    return true;

                if (existing.SelectSettings.Any(s => !s.Value.Equals(updated.SelectSettings[s.Key]))
                    || existing.TextSettings.Any(s => s.Value != updated.TextSettings[s.Key])
                    || existing.ToggleSettings.Any(s => !s.Value.Equals(updated.ToggleSettings[s.Key])))
                    return true;
            }

            return false;
        }

        #region Autopatch Devices Group Sync Task

        /// <summary>
        /// Only creates a schedule when none exists and the group is enabled. An existing schedule
        /// is always updated, with its id kept, even when the group is now disabled.
        /// </summary>
        private async Task SetDevicesGroupSyncTask(int packageId, string organizationId, bool devicesGroupEnabled)
        {
            var existingTasks = await _proxyProvider.Scheduler.GetSchedulesByTaskAsync(packageId, ScheduleTaskParamters.AzureDevicesGroupSyncTask.ScheduleTaskId);
            var existingOrganizationTask = GetOrganizationDevicesGroupSyncTask(existingTasks, organizationId);

            var task = GetTask(organizationId, packageId);

            if (existingOrganizationTask == null)
            {
                if (devicesGroupEnabled)
                    await _proxyProvider.Scheduler.AddScheduleWithNoRestrictionsAsync(task);
            }
            else
            {
                task.ScheduleId = existingOrganizationTask.ScheduleId;

                await _proxyProvider.Scheduler.UpdateScheduleWithNoRestrictionsAsync(task);
            }
        }

        private static TalleRex.EnterpriseServer.Base.Scheduling.ScheduleTaskParameterInfo GetTaskParameterByName(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo task, string name)
        {
            // Parameter names match case-insensitively. A null parameter list is treated as empty.
            return Array.Find(task.Parameters?.ToArray() ?? [], p => p.ParameterId is not null && p.ParameterId.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Returns the first schedule whose organization parameter matches, ignoring case.
        /// Schedules without that parameter or with an empty value are skipped.
        /// </summary>
        private TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo GetOrganizationDevicesGroupSyncTask(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo[] tasks, string organizationId)
        {
            foreach (var task in tasks)
            {
                var organizationIdParameter = GetTaskParameterByName(task, ScheduleTaskParamters.AzureDevicesGroupSyncTask.OrganizationId);

                if (organizationIdParameter != null &&
                    !string.IsNullOrEmpty(organizationIdParameter.ParameterValue) &&
                    organizationIdParameter.ParameterValue.Equals(organizationId, StringComparison.InvariantCultureIgnoreCase))
                    return task;
            }

            return null;
        }
        #endregion
    }
}
