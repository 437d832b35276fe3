/*
 * Builds the detailed view of a single managed device for the web portal and reads and writes the
 * organization-wide device thresholds that drive its status colours. GetDeviceAsync is the main
 * path: it loads the agent settings, device record, package, defender statistics, agent check-in
 * and IoT twin. It then fills a DeviceInfoUi, returning early with placeholder values when the
 * device has never checked in. The threshold values come from GetOrganizationDeviceSettingsAsync,
 * which GetDeviceAsync and GetDeviceSpaceStatusAsync each call on their own, so one device view
 * fetches them three times. The private helpers pick Intune options from loose user input, resolve
 * a device's package context, and turn an offline-time parameter into localized text.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;

using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.Providers.Base;


namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization
{
    public partial class DevicesService : IScopedService
    {
        /// <summary>
        /// Returns true only when at least one option has DependedOnBy entries and some later
        /// option's list differs from the first option's, or either list is null. For example,
        /// options with lists [a], [a], null give true at the third option, while [a], [a] give
        /// false. An empty array returns false from the All check before First() is reached.
        /// </summary>
        private bool ShouldCompareDepended(IntuneOptionUi[] options)
        {
            if (options.All(d => d.DependedOnBy == null || !d.DependedOnBy.Any())) return false;

            var referenceOption = options.First();
            foreach (var option in options.Skip(1))
            {
                if (option.DependedOnBy != null && referenceOption.DependedOnBy != null)
                {
                    if (option.DependedOnBy.SequenceEqual(referenceOption.DependedOnBy)) continue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves user input to an option in a fixed order of fallbacks. A case-insensitive match
        /// on ItemId, DisplayName or OptionValue.Value comes first, then a zero-based index, then a
        /// boolean mapped to "1" or "0", and finally the first option. Because text matches win,
        /// "1" picks an option whose value is "1" before it is read as index 1. The array must hold
        /// at least one option, or the final options[0] throws IndexOutOfRangeException.
        /// </summary>
        private IntuneOptionUi GetSelectedOption(IntuneOptionUi[] options, string value)
        {
            var selectedOption = options.FirstOrDefault(o =>
                string.Equals(o.ItemId, value, StringComparison.CurrentCultureIgnoreCase) ||
                string.Equals(o.DisplayName, value, StringComparison.CurrentCultureIgnoreCase) ||
                o.OptionValue != null && string.Equals(o.OptionValue.Value, value, StringComparison.CurrentCultureIgnoreCase)
                );

            if (selectedOption != null) return selectedOption;

            // Numeric input only selects by position when it is in range. "2" with three options
            // returns options[2], while "5" or "-1" falls through to the later checks.
            if (int.TryParse(value, out var index))
            {
                if (index >= 0 && options.Length > index) return options[index];
            }

            if (bool.TryParse(value, out var boolValue))
            {
                // "true" or "False" (bool.TryParse ignores case) is looked up as option value "1"
                // or "0" respectively.
                selectedOption = options.FirstOrDefault(o => o.OptionValue != null && string.Equals(o.OptionValue.Value, boolValue ? "1" : "0", StringComparison.CurrentCultureIgnoreCase));
                if (selectedOption != null) return selectedOption;
            }

            return options[0];
        }

        /// <summary>
        /// Six agent settings keys, fixed at type initialization.
        /// </summary>
        private static readonly WinAgentSettingsKey[] ProfileOwnedGraphObjectKeys = new[]
        {
            WinAgentSettingsKey.AzureDevicesGroupId,
            WinAgentSettingsKey.AutopatchDevicesGroupId,
            WinAgentSettingsKey.WufbDevicesGroupId,
            WinAgentSettingsKey.AzureWindowsAutopilotProfileObjectId,
            WinAgentSettingsKey.AzureEspProfileObjectId,
            WinAgentSettingsKey.AzureWindowsUpdateRingObjectId
        };

        /// <summary>
        /// The id selects the agent settings to map into Model, and the guid identifies the device
        /// for every other lookup. The agent settings are read before the device, so a missing
        /// device still costs that lookup before null is returned. When withInfo is set, it has no
        /// effect on the result.
        /// </summary>
        public async Task<DeviceInfoUi> GetDeviceAsync(Guid guid, bool withInfo, int id)
        {
            var winSettings = await _winAgentProvider.GetSettingsSubAsync(id);
            var model = await _webMapper.GetWinAgentSettingsUiAsync(winSettings);

            var device = await _winAgentProvider.GetDeviceAsync(guid);
            if (device == null) return null;

            // A device without DeviceSettings asks for package 0.
            var packageId = device.DeviceSettings?.WinAgentProfilePackageId ?? 0;

            var package = await _packagesProvider.GetPackageAsync(packageId);
            var defenderStats = await _winAgentProvider.GetDeviceDefenderStatsAsync(guid);

            var deviceInfoUi = new DeviceInfoUi
            {
                Device = await _webMapper.GetDeviceInfoUiAsync(device, package)
            };

            var agentInfo = await _winAgentProvider.GetCheckInAsync(guid);
            var twin = await _winAgentProvider.GetIoTTwinAsync(guid);

            var settings = await GetOrganizationDeviceSettingsAsync();

            // Ping figures are TimeSpans converted to milliseconds, so a 42 ms average becomes
            // 42.0. Without defender stats the ping and speed fields keep their defaults.
            if (defenderStats != null)
            {
                deviceInfoUi.PingMinMs = defenderStats.PingMin.TotalMilliseconds;
                deviceInfoUi.PingMaxMs = defenderStats.PingMax.TotalMilliseconds;
                deviceInfoUi.PingAverageMs = defenderStats.PingAverage.TotalMilliseconds;
                deviceInfoUi.PingLastMs = defenderStats.Ping.TotalMilliseconds;
                deviceInfoUi.SpeedSpeedDownload = defenderStats.SpeedDownloadMbps;
                deviceInfoUi.SpeedSpeedUpload = defenderStats.SpeedUploadMbps;
            }

            // Equals(object, object) defers to DeviceCommand's own Equals, so a command equal to a
            // freshly built instance is cleared and the client receives null instead.
            if (Equals(device.DeviceCommand, new DeviceCommand()))
                device.DeviceCommand = null;

            // Uses the mapped UI device type, while the defender section further down tests the
            // raw DeviceType.
            if (deviceInfoUi.Device.DeviceType == DeviceTypeUi.AzureVM)
            {
                // Offline when there are no firewall entries, none is enabled or none is running.
                // The enabled and running checks are counted separately, so one enabled entry plus
                // another running entry still counts as Online.
                deviceInfoUi.SecurityCenterStatus = (device.Firewall == null || !device.Firewall.Any() || device.Firewall.Count(n => n.IsEnabled) == 0 || device.Firewall.Count(n => n.IsRunning) == 0)
                    ? DeviceStatusUi.Offline
                    : DeviceStatusUi.Online;
                if (device.Antivirus != null)
                {
                    // The first product whose name contains "windows" in any case is preferred.
                    // Otherwise it falls back to the first entry typed AntiVirus or
                    // SecurityCenter, and null if neither exists.
                    deviceInfoUi.AntivirusStatusUi = device.Antivirus
                        .FirstOrDefault(d => d.ProductName?.Contains("windows", StringComparison.InvariantCultureIgnoreCase) == true)?.ToUi()
                        ??
                        device.Antivirus.FirstOrDefault(d =>
                                d.ProductType is WindowsAgentAntiVirusProductType.AntiVirus or WindowsAgentAntiVirusProductType.SecurityCenter)
                            ?.ToUi();
                }
            }

            // No check-in means no agent data. The view gets FreeSpaceGB -1 and VeryLow space, and
            // the status is derived only from the stored device record. Disks, schedules,
            // threshold statuses and defender texts are skipped by the early return.
            if (agentInfo == null)
            {
                deviceInfoUi.Agent = new AgentSettingsUi
                {
                    FreeSpaceGB = -1
                };
                // GetDeviceSpaceStatusAsync returns VeryLow at once for a null agentInfo, so both
                // space fields end up VeryLow here.
                deviceInfoUi.PerformanceStatus = await GetDeviceSpaceStatusAsync(agentInfo, device);
                deviceInfoUi.SpaceStatus = DeviceSpaceStatusUi.VeryLow;

                deviceInfoUi.Symbol = await GetDeviceSymbolAsync(agentInfo);

                deviceInfoUi.DevicePatches = device.UpdateOperationResult?.ToAgentPatchModelUi();
                deviceInfoUi.Model = model;

                // The obsolete-member warning is silenced only around the status comparison.
                // NotVerified and None read as NotAuthorized, and every other status reads as
                // Unknown.
                var deviceStatus =
#pragma warning disable CS0612 // Type or member is obsolete
                    (device.Status == WinAgentDeviceStatus.NotVerified || device.Status == WinAgentDeviceStatus.None) ? DeviceStatusUi.NotAuthorized : DeviceStatusUi.Unknown;
#pragma warning restore CS0612 // Type or member is obsolete
                deviceInfoUi.OnlineStatus = deviceStatus;

                return deviceInfoUi;
            }

            // A missing or disconnected twin yields Unknown. A connected twin yields Online or
            // Offline from IsOnline.
            deviceInfoUi.OnlineStatus = (twin is not { IsConnected: true } ? (DeviceStatusUi?)null : twin.IsOnline ? DeviceStatusUi.Online : DeviceStatusUi.Offline) ?? DeviceStatusUi.Unknown;

            var deviceDisks = agentInfo.DrivesLogical;

            if (deviceDisks?.Any() == true)
            {
                // Only drives of type "Local Disk" are listed, and a drive is dropped when its
                // caption's first character is in the device's ExcludedLowSpaceDrives.
                deviceInfoUi.Disks = deviceDisks
                    .Where(disk => !(device.DeviceSettings?.ExcludedLowSpaceDrives?.Contains(disk.Caption[0]) ?? false) && disk.DriveType == "Local Disk")
                    .Select(x =>
                    {
                        // A disk is Low only when it is larger than 15 GB and its free space is
                        // strictly below LowSpaceAlert. With an alert of 10, a 100 GB disk with 8
                        // GB free is Low, while a 12 GB disk with 2 GB free stays Ok. The
                        // device-level status from GetDeviceSpaceStatusAsync uses <=, has no size
                        // floor and includes every logical drive.
                        var info = new DiskInfo
                        {
                            Caption = x.Caption,
                            Name = x.Name,
                            DriveType = x.DriveType,
                            SizeGB = x.SizeGB,
                            FreeSpaceGB = x.FreeSpaceGB,
                            DeviceSpaceStatus = x.SizeGB > 15 && x.FreeSpaceGB < settings.LowSpaceAlert ? DiskSpaceStatus.Low : DiskSpaceStatus.Ok
                        };
                        return info;
                    })
                    .ToArray();
            }

            // Falls back to an empty AgentSettingsUi when there is no product version or the
            // mapper returns null.
            deviceInfoUi.Agent = (agentInfo.ProductVersion != null ? _webMapper.GetAgentConfigUi(agentInfo.ProductVersion) : null) ?? new AgentSettingsUi();
            deviceInfoUi.PerformanceStatus = await GetDeviceSpaceStatusAsync(agentInfo, device);
            deviceInfoUi.SpaceStatus = await GetDeviceSpaceStatusAsync(agentInfo, device);

            deviceInfoUi.Symbol = await GetDeviceSymbolAsync(agentInfo);

            deviceInfoUi.DevicePatches = device.UpdateOperationResult?.ToAgentPatchModelUi();

            deviceInfoUi.Model = model;

            // Schedules are looked up by the device's InventoryId, not by its guid.
            var schedules = await _schedulerProvider.GetTasksAsync(device.InventoryId);

            deviceInfoUi.Schedules = schedules.Select(_webMapper.GetScheduleTaskInfoUi).ToArray();

            var hasIssue = HasIssue(device, settings);
            deviceInfoUi.HasIssue = hasIssue.HasIssue;
            // Each metric is graded against its organization's low, medium and high thresholds.
            // The speed and ping values are null when no defender stats exist, and
            // DetermineStatusAsync receives that null.
            deviceInfoUi.SpeedDownloadStatus = await DetermineStatusAsync(defenderStats?.SpeedDownloadMbps, settings.SpeedLow, settings.SpeedMedium, settings.SpeedHigh);
            deviceInfoUi.SpeedUploadStatus = await DetermineStatusAsync(defenderStats?.SpeedUploadMbps, settings.SpeedLow, settings.SpeedMedium, settings.SpeedHigh);
            deviceInfoUi.PingStatus = await DetermineStatusAsync(defenderStats?.Ping.TotalMilliseconds, settings.PingLow, settings.PingMedium, settings.PingHigh);
            deviceInfoUi.CPUStatus = await DetermineStatusAsync(agentInfo.CpuPercent, settings.CpuLow, settings.CpuMedium, settings.CpuHigh);
            deviceInfoUi.MemoryStatus = await DetermineStatusAsync(agentInfo.MemoryPercent, settings.MemoryLow, settings.MemoryMedium, settings.MemoryHigh);
            // Next(Length) picks an index between 0 and Length - 1, so any entry of
            // CPUIssues can be chosen.
            deviceInfoUi.DetectedCPUIssues = hasIssue.Cpu ? CPUIssues[_random.Next(CPUIssues.Length)] : null;
            // A security issue is reported only when HasIssue flags the antivirus and the device
            // is an Azure VM.
            deviceInfoUi.HasSecurityIssues = hasIssue.Antivirus && device.IsAzureVm();

            // The defender fields below are filled only for Azure VMs. Other devices keep their
            // default values.
            if (device.DeviceType == DeviceType.AzureVM)
            {
                if (device.Defender != null && device.Defender.StateNo != null)
                {
                    // StateNo is cast to int and used directly as the index into dfStatusMappings.
                    deviceInfoUi.DefenderState = dfStatusMappings[(int)device.Defender.StateNo].ToString();
                }

                {
                    // These Not Installed defaults stand unless an antivirus entry is found below.
                    deviceInfoUi.DefenderStateAntivirus = "Not Installed";
                    deviceInfoUi.DefenderStateAntispyware = "Not Installed";
                    deviceInfoUi.DefenderStateAntivirusUIStatus = (int)DeviceDefenderStatusUi.NotInstalled;
                    deviceInfoUi.DefenderStateAntispywareUIStatus = (int)DeviceDefenderStatusUi.NotInstalled;

                    if (device.Antivirus != null && device.Antivirus.Length > 0)
                    {
                        // The product is chosen the same way as for AntivirusStatusUi above: a
                        // name containing "windows" first, then an AntiVirus or SecurityCenter
                        // type.
                        var antivirus = device.Antivirus
                            .FirstOrDefault(d => d.ProductName?.Contains("windows", StringComparison.InvariantCultureIgnoreCase) == true);
                        if (antivirus == null)
                            antivirus = device.Antivirus
                                .FirstOrDefault(d => d.ProductType == WindowsAgentAntiVirusProductType.AntiVirus || d.ProductType == WindowsAgentAntiVirusProductType.SecurityCenter);

                        if (antivirus != null)
                        {
                            // IsEnabled is nullable, and only true counts. A null reads as
                            // Disabled, and antivirus and antispyware always get the same text and
                            // status.
                            deviceInfoUi.DefenderStateAntivirus = antivirus.IsEnabled == true ? "Enabled" : "Disabled";
                            deviceInfoUi.DefenderStateAntispyware = antivirus.IsEnabled == true ? "Enabled" : "Disabled";

                            deviceInfoUi.DefenderStateAntivirusUIStatus = antivirus.IsEnabled == true ? (int)DeviceDefenderStatusUi.Enabled : (int)DeviceDefenderStatusUi.Disabled;
                            deviceInfoUi.DefenderStateAntispywareUIStatus = antivirus.IsEnabled == true ? (int)DeviceDefenderStatusUi.Enabled : (int)DeviceDefenderStatusUi.Disabled;

                            if (deviceInfoUi.DefenderStateAntivirusUIStatus != null)
                            {
                                // Only an explicit false marks the product outdated, so null is
                                // treated as current. Enabled becomes EnabledAndOutDated and
                                // Disabled becomes DisabledAndOutDated.
                                if (antivirus.IsUpToDate == false)
                                {
                                    deviceInfoUi.DefenderStateAntivirusUIStatus =
                                        antivirus.IsEnabled == true ? (int)DeviceDefenderStatusUi.EnabledAndOutDated : (int)DeviceDefenderStatusUi.DisabledAndOutDated;
                                    deviceInfoUi.DefenderStateAntispywareUIStatus =
                                        antivirus.IsEnabled == true ? (int)DeviceDefenderStatusUi.EnabledAndOutDated : (int)DeviceDefenderStatusUi.DisabledAndOutDated;
                                }

                                // The detailed DefenderState refinement runs only while the status
                                // is still plain Enabled, that is, when the product is enabled and
                                // not marked outdated.
                                if (deviceInfoUi.DefenderStateAntivirusUIStatus == (int)DeviceDefenderStatusUi.Enabled)
                                {
                                    // Each known state overrides both the numeric status and the
                                    // text for antivirus and antispyware. An unknown non-null
                                    // state leaves the Enabled values set earlier.
                                    switch (antivirus.DefenderState)
                                    {
                                        case "NotInstalled":
                                            deviceInfoUi.DefenderStateAntivirusUIStatus = (int)DeviceDefenderStatusUi.NotInstalled;
                                            deviceInfoUi.DefenderStateAntispywareUIStatus = (int)DeviceDefenderStatusUi.NotInstalled;
                                            deviceInfoUi.DefenderStateAntivirus = "Not Installed";
                                            deviceInfoUi.DefenderStateAntispyware = "Not Installed";
                                            break;
                                        case "RuntimeNotReady":
                                            deviceInfoUi.DefenderStateAntivirusUIStatus = (int)DeviceDefenderStatusUi.BlockingEnabled;
                                            deviceInfoUi.DefenderStateAntispywareUIStatus = (int)DeviceDefenderStatusUi.BlockingEnabled;
                                            deviceInfoUi.DefenderStateAntivirus = "Restarting the device";
                                            deviceInfoUi.DefenderStateAntispyware = "Restarting the device";
                                            break;
                                        case "RunningAndPassiveMode":
                                            deviceInfoUi.DefenderStateAntivirusUIStatus = (int)DeviceDefenderStatusUi.EnabledAndPassive;
                                            deviceInfoUi.DefenderStateAntispywareUIStatus = (int)DeviceDefenderStatusUi.EnabledAndPassive;
                                            deviceInfoUi.DefenderStateAntivirus = "Manual";
                                            deviceInfoUi.DefenderStateAntispyware = "Manual";
                                            break;
                                        case "ControlledFolderAccessAudit":
                                            deviceInfoUi.DefenderStateAntivirusUIStatus = (int)DeviceDefenderStatusUi.ControlledFolderAccessAudit;
                                            deviceInfoUi.DefenderStateAntispywareUIStatus = (int)DeviceDefenderStatusUi.ControlledFolderAccessAudit;
                                            deviceInfoUi.DefenderStateAntivirus = "Controlled Folder Access (Audit)";
                                            deviceInfoUi.DefenderStateAntispyware = "Controlled Folder Access (Audit)";
                                            break;
                                        case "ControlledFolderAccessEnabled":
                                            deviceInfoUi.DefenderStateAntivirusUIStatus = (int)DeviceDefenderStatusUi.ControlledFolderAccessEnabled;
                                            deviceInfoUi.DefenderStateAntispywareUIStatus = (int)DeviceDefenderStatusUi.ControlledFolderAccessEnabled;
                                            deviceInfoUi.DefenderStateAntivirus = "Controlled Folder Access (Enabled)";
                                            deviceInfoUi.DefenderStateAntispyware = "Controlled Folder Access (Enabled)";
                                            break;

                                    }
                                    // With no DefenderState reported, the texts are rewritten from
                                    // the IsUpToDate flag and the numeric status is left
                                    // unchanged.
                                    if (antivirus.DefenderState == null)
                                    {
                                        if (antivirus.IsUpToDate == false)
                                        {
                                            deviceInfoUi.DefenderStateAntivirus = "Enabled (OutDated)";
                                            deviceInfoUi.DefenderStateAntispyware = "Enabled (OutDated)";
                                        }
                                        else
                                        {
                                            deviceInfoUi.DefenderStateAntivirus = "Enabled";
                                            deviceInfoUi.DefenderStateAntispyware = "Enabled";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return deviceInfoUi;
        }

        /// <summary>
        /// Never returns null: a missing package gives an empty PackageContext. For IoT devices the
        /// package id is taken from the decrypted connection string, and other devices use their
        /// profile package id (0 when unset).
        /// </summary>
        private async Task<PackageContext> GetPackageContextAsync(DeviceInfo device)
        {
            if (device.IsIoTDevice() && device.DeviceSettings?.IoTConnectionString?.SecureToPlain() is { } cs)
            {
                // Only the first "IoT_" followed by digits is used, so "...IoT_42..." selects
                // package 42. Digits that overflow int fail TryParse, and an id of 0 is rejected.
                // Both cases fall through to the profile package.
                var idMatch = Regex.Match(cs, @"IoT_(\d+)");
                if (idMatch.Success && int.TryParse(idMatch.Groups[1].Value, out var iotPackageId) && iotPackageId > 0)
                {
                    return (await _packagesProvider.GetPackageAsync(iotPackageId))?.Context ?? new PackageContext();
                }
            }

            var packageId = device.DeviceSettings?.WinAgentProfilePackageId ?? 0;
            var package = await _packagesProvider.GetPackageAsync(packageId);
            return package?.Context ?? new PackageContext();
        }

        /// <summary>
        /// Reads the stored organization settings and maps them to the UI shape. GetDeviceAsync and
        /// GetDeviceSpaceStatusAsync take their thresholds from it.
        /// </summary>
        public async Task<OrganizationDeviceSettingsUi> GetOrganizationDeviceSettingsAsync()
        {
            var settings = await _winAgentProvider.GetOrganizationDeviceSettingsAsync();

            return _webMapper.GetOrganizationDeviceSettingsUi(settings);
        }

        /// <summary>
        /// Replaces the organization settings with the submitted values.
        /// </summary>
        public async Task UpdateOrganizationDeviceSettingsAsync(OrganizationDeviceSettingsInputUi settingsUi)
        {
            if (settingsUi == null) throw new ArgumentNullException(nameof(settingsUi));
            // The using declaration keeps the EnterpriseAdmin scope open until the method ends, so
            // both the settings update and the RegistrarWeb call run inside it.
            using var adminScope = this._executorContext.EnterpriseAdmin.Enter();

            // The integer UI values are cast straight to the option enums, and a C# cast does not
            // reject values outside the defined members. The UI's PingHighAlert is stored as
            // HighPingAlert.
            await _winAgentProvider.UpdateOrganizationDeviceSettingsAsync(new OrganizationDeviceSettings
            {
                AutopatchInstallDefault = (AutopatchInstallOption)settingsUi.AutopatchInstallDefault,
                QualityUpdateInstallDefault = (QualityInstallOption)settingsUi.QualityUpdateInstallDefault,
                FeatureUpdateInstallDefault = (FeatureUpdateInstallOption)settingsUi.FeatureUpdateInstallDefault,
                PingHighMs = settingsUi.PingHighMs,
                HighCpuAlert = settingsUi.HighCpuAlert,
                HighMemoryAlert = settingsUi.HighMemoryAlert,
                LowSpaceAlert = settingsUi.LowSpaceAlert,
                MemoryLow = settingsUi.MemoryLow,
                MemoryMedium = settingsUi.MemoryMedium,
                MemoryHigh = settingsUi.MemoryHigh,
                SpeedLow = settingsUi.SpeedLow,
                SpeedMedium = settingsUi.SpeedMedium,
                SpeedHigh = settingsUi.SpeedHigh,
                PingLow = settingsUi.PingLow,
                PingMedium = settingsUi.PingMedium,
                PingHigh = settingsUi.PingHigh,
                CpuLow = settingsUi.CpuLow,
                CpuMedium = settingsUi.CpuMedium,
                CpuHigh = settingsUi.CpuHigh,
                HighPingAlert = settingsUi.PingHighAlert,
                ExcludedDriveLetters = settingsUi.ExcludedDriveLetters,
                DexEventRules = settingsUi.DexEventRules?.Select(r =>
                {
                    // A null rule list stays null. Each rule's EventIds must be non-null because
                    // ToArray is called on them, while ProviderNames and MinLevel may be missing.
                    var dexEventRule = new DeviceDexEventRule()
                    {
                        Category = r.Category,
                        Channel = r.Channel,
                        EventIds = r.EventIds.ToArray(),
                        ProviderNames = r.ProviderNames?.ToArray(),
                        Severity = r.Severity,
                        MinLevel = r.MinLevel.HasValue ? (DeviceDexEventLevel)r.MinLevel.Value : null
                    };
                    return dexEventRule;
                }).ToList()
            });

            // The caller's input object is changed: its Id is reset to 0 after the save.
            settingsUi.Id = 0;
            // Runs after the update has been awaited, with GMS_View and the five listed modules.
            await _executorContext.RegistrarWeb.ExecuteAsync(PermissionType.GMS_View, Modules.AdminControl, Modules.Administration, Modules.ApplicationPolicies, Modules.DeviceManagement, Modules.DeviceManagement_PatchingAndInventory);
        }


        /// <summary>
        /// Computed once per type load. Type.GetFields() with no arguments returns the public
        /// fields of DeviceInfo, and only those typed WinAgentSettingsKey are kept.
        /// </summary>
        internal static readonly FieldInfo[] FieldInfos = typeof(DeviceInfo).GetFields().Where(o => o.FieldType == typeof(WinAgentSettingsKey)).ToArray();

        /// <summary>
        /// A null parameter or value gives null. Values ending in "d" or "h" become localized day
        /// or hour text with the suffix removed, so "3d" passes "3" to the days resource. Any other
        /// value is returned unchanged.
        /// </summary>
        private string GetMaxOfflineTimeSpanStatusDesc(RemoteMonitoringParameter maxOfflineTimeSpan)
        {
            if (maxOfflineTimeSpan == null) return null;

            // The cast requires ParameterValue to be a string or null; any other type throws
            // InvalidCastException.
            var parameterValue = (string)maxOfflineTimeSpan.ParameterValue;
            if (parameterValue == null) return null;

            if (parameterValue.EndsWith("d"))
            {
#pragma warning disable CS0618 // Type or member is obsolete
                return LanguageExtensions.GetResource(ResourcesType.DeviceAsset, LocalizedResources.Language_OfflineDays, parameterValue[..^1]);
#pragma warning restore CS0618 // Type or member is obsolete
            }

            if (parameterValue.EndsWith("h"))
            {
#pragma warning disable CS0618 // Type or member is obsolete
                return LanguageExtensions.GetResource(ResourcesType.DeviceAsset, LocalizedResources.Language_OfflineHours, parameterValue[..^1]);
#pragma warning restore CS0618 // Type or member is obsolete
            }

            return parameterValue;
        }

        /// <summary>
        /// Returns VeryLow without checking in when agentInfo is null, and Unknown when the
        /// check-in lists no logical drives. Otherwise it returns Low as soon as any drive has free
        /// space at or below LowSpaceAlert, so with an alert of 10, a drive with exactly 10 GB free
        /// is Low. No drive is excluded and drive type is not checked.
        /// </summary>
        public async Task<DeviceSpaceStatusUi> GetDeviceSpaceStatusAsync(AgentInfo agentInfo, DeviceInfo device)
        {
            if (agentInfo == null) return DeviceSpaceStatusUi.VeryLow;
            // The settings are fetched on every call.
            var settings = await GetOrganizationDeviceSettingsAsync();

            return agentInfo.DrivesLogical == null || !agentInfo.DrivesLogical.Any() ? DeviceSpaceStatusUi.Unknown : (agentInfo.DrivesLogical?.Any(l => l.FreeSpaceGB <= settings.LowSpaceAlert)).GetValueOrDefault() ? DeviceSpaceStatusUi.Low : DeviceSpaceStatusUi.Ok;

        }
    }
}
