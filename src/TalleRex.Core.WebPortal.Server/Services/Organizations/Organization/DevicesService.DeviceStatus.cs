/*
 * Computes the update-compliance status and SLA breach reasons shown for a device, resolves its
 * external IP and geolocation, and prepares the current and parent Windows agent settings layers
 * for the profile editor. GetDeviceStatus loads the device's settings through the 30-second cache
 * in GetDeviceSettings, then runs its own early checks: update in progress, Windows Update health,
 * missing update data and an OS SLA query to the service. After those it hands off to
 * GetDeviceStatusBySettings with the end-of-servicing check skipped. The status and breach-reason
 * methods both build the same set of visible updates and take their SLA window from
 * GetCriticalUpdateSlaDays. The audit writers swallow their own failures, so they cannot fail a
 * save.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using TalleRex.Base;
using TalleRex.Base.Common;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization
{
    public partial class DevicesService : IScopedService
    {
        /// <summary>
        /// Brings the local-admin values in line with the parent for non-top-level policies that
        /// have a parent. These values are read from the ParentValue fields on winAgentSettings;
        /// the parent argument is only checked for null. If the parent turns local admin off, all
        /// four local-admin values are forced off or emptied and the method returns, so the second
        /// rule is skipped. If the parent only forbids user control, each value is copied from its
        /// ParentValue. When DeviceLocalAdminEnabled is null, neither property pattern matches and
        /// nothing changes.
        /// </summary>
        private void SetTopLevelDefaultWinAgentSettings(WinAgentSettingsUi winAgentSettings, bool isTopLevelPolicy, WinAgentSettings? parent)
        {
            if (isTopLevelPolicy)
            {
                return;
            }

            if (parent == null)
            {
                return;
            }

            if (winAgentSettings.DeviceLocalAdminEnabled is { ParentValue: false })
            {
                winAgentSettings.AutoRotateLocalAdminPassword.Value = false;
                winAgentSettings.AutoRotateLocalAdminPasswordInterval.Value = 0;
                winAgentSettings.DeviceLocalAdminEnabled.Value = false;
                winAgentSettings.DeviceLocalAdmin.Value = null;
                return;
            }

            if (winAgentSettings.DeviceLocalAdminEnabled is { ParentAllowUserControl: false })
            {
                winAgentSettings.AutoRotateLocalAdminPassword.Value = winAgentSettings.AutoRotateLocalAdminPassword.ParentValue;
                winAgentSettings.AutoRotateLocalAdminPasswordInterval.Value = winAgentSettings.AutoRotateLocalAdminPasswordInterval.ParentValue;
                winAgentSettings.DeviceLocalAdminEnabled.Value = winAgentSettings.DeviceLocalAdminEnabled.ParentValue;
                winAgentSettings.DeviceLocalAdmin.Value = winAgentSettings.DeviceLocalAdmin.ParentValue;
            }
        }

        /// <summary>
        /// Returns false and changes nothing when genericArgument is not Nullable&lt;T&gt;, so a
        /// caller can try another enum type. On a match it reads the stored string for fieldValue
        /// from current and sets it on obj with Enum.Parse&lt;T&gt;, which accepts a member name or
        /// a numeric string and throws on anything else. An empty stored string leaves obj's
        /// property untouched. In both cases obj is then assigned to prop on t, and the method
        /// returns true.
        /// </summary>
        private static bool GetEnumValue<T>(Type genericArgument, WinAgentSettings current, [DisallowNull] WinAgentSettingsKey? fieldValue, PropertyInfo propertyInfo, object? obj, PropertyInfo prop, WinAgentSettingsUi t)
        where T : struct
        {
            if (genericArgument != typeof(Nullable<T>))
            {
                return false;
            }
            var intValue = current[fieldValue!.Value].Value;
            if (!string.IsNullOrEmpty(intValue))
            {
                propertyInfo.SetValue(obj, Enum.Parse<T>(intValue));
            }

            prop.SetValue(t, obj);

            return true;
        }

        // Writes the audit record for applying a Devices Profile to an org while its devices map to an Entra
        // devices group. The group provisioning itself runs as the "Intune Sync for '<org>'" scheduler task, so this
        // row points the operator to where the actual create/rename/membership records will land.
        // Best effort: never fails the save.
        private async System.Threading.Tasks.Task WriteDevicesGroupSyncScheduledAuditRecord(string profileName,
            int profileId, string organizationId, string organizationName, int orgItemId)
        {
            try
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(
                    AuditLogSeverity.Information,
                    AuditLogSource.ExtraServices,
                    "SAVE_DEVICE_PROFILE",
                    profileName,
                    $"Device profile '{profileName}' (id: {profileId}) saved for organization '{organizationId}' (orgItemId {orgItemId}). " +
                    $"The profile manages an Entra devices group, so the organization's devices group sync was scheduled to run within about a minute - " +
                    $"the group create/rename/membership records appear in the scheduler task \"Intune Sync for '{organizationName}'\", not here.");
            }
            catch
            {
                // ignore audit write failures
            }
        }

        // Writes the audit record for saving a Devices Profile with its Entra devices group turned off. Best effort.
        private async System.Threading.Tasks.Task WriteDevicesGroupTurnedOffAuditRecord(string profileName, int profileId, string organizationId, int orgItemId)
        {
            try
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Information, AuditLogSource.ExtraServices, "SAVE_DEVICE_PROFILE", profileName,
                    $"Device profile '{profileName}' (id: {profileId}) saved for organization '{organizationId}' (orgItemId {orgItemId}) with " +
                    $"'Create and Manage Azure AD Security Group' turned OFF. Its Entra devices group, the Autopilot and ESP profile assignments hanging off it and " +
                    $"the WUfB Update Ring are being deleted, and the group id is cleared from the profile.");
            }
            catch
            {
                // ignore audit write failures
            }
        }

        // Loads the settings that seed the Devices Profile editor. copyFromId is the
        // existing profile to duplicate -> a fresh copy with the assigned Microsoft/Intune
        // Graph object ids cleared, so the save provisions NEW objects (owned by the target)
        // instead of the source's. With neither copy nor edit id, fall back to the level default.
        private async System.Threading.Tasks.Task<WinAgentSettings> LoadCurrentSettings(int id, int? itemId, int copyFromId)
        {
            WinAgentSettings current;

            if (copyFromId > 0)
            {
                current = await _proxyProvider.WindowsAgent.GetWinAgentSettingsAsync(copyFromId);
                // A copy is always a device-level profile, whatever the source's type was, and it
                // starts with no name.
                current.Type = WinAgentSettingsType.WinAgentSettingsDevice;
                current.Name = null;
                // Forget the source's assigned Microsoft/Intune Graph objects so the copy provisions its own (owned by it), not the source's.
                foreach (var key in ProfileOwnedGraphObjectKeys)
                {
                    // The keys are blanked with an empty string rather than removed, so the copy
                    // keeps every entry but references no Graph objects.
                    current[key].StringValue = string.Empty;
                }
                // A copy with no target item gets no parent. If the source is item-less (a
                // top-level layer), the source itself becomes the parent; otherwise the source's
                // own parent is kept. For example, copying settings 7, which have no ItemId, into
                // item 12 gives ParentId 7.
                current.ParentId = itemId == null ? null : (current.ItemId == null ? current.Id : current.ParentId);
                // Id 0 together with CopyFromId makes the later save create a new record instead
                // of overwriting the source.
                current.Id = 0;
                current.ItemId = itemId;
                current.CopyFromId = copyFromId;
            }
            else if (id > 0)
            {
                current = await _proxyProvider.WindowsAgent.GetWinAgentSettingsAsync(id);
            }
            else
            {
                var defaults = await _proxyProvider.WindowsAgent.GetWinAgentSettingsDefaultAsync();
                // A new profile starts as device-level settings for the given item, and
                // ApplyDefault fills in the level defaults.
                current = new WinAgentSettings { Type = WinAgentSettingsType.WinAgentSettingsDevice, ItemId = itemId };
                current.ApplyDefault(defaults);
            }

            return current;
        }

        // Loads the parent layer the editor inherits from: the level default for default and organization-level
        // profiles without a parent, the settings themselves when they have neither item nor parent,
        // otherwise the parent settings.
        private async System.Threading.Tasks.Task<WinAgentSettings> LoadParentSettings(WinAgentSettings current)
        {
            WinAgentSettings? parent;

            if (current.Type == WinAgentSettingsType.WinAgentSettingsDefault ||
                    current is { ItemId: not null, ParentId: null })
            {
                parent = await _proxyProvider.WindowsAgent.GetWinAgentSettingsDefaultAsync();
            }
            else if (current.ItemId == null && current.ParentId == null)
            {
                // Settings with neither item nor parent act as their own parent, so the editor's
                // inherited values are the same as its current values.
                parent = current;
            }
            else
            {
                // ParentId is always set on this path, because both cases with a null ParentId are
                // handled by the branches above.
                parent = current.ParentId == null ? null : await _proxyProvider.WindowsAgent.GetWinAgentSettingsAsync(current.ParentId!.Value);
            }

            return parent;
        }

        private string? GetAgentVersion(AgentInfo? info)
        {
            // Returns null when there is no agent info.
            return info?.GetAgentVersion();
        }

        private async System.Threading.Tasks.Task<DeviceStatusUi> GetDeviceStatus(DeviceInfo device, AgentInfo? agentInfo)
        {
            // Settings are loaded before any check, even though the first checks below do not use
            // them.
            OrganizationDeviceSettingsUi deviceSettings = await GetDeviceSettings(device.ItemID, device.SettingId, device.DeviceType);

            // The in-progress flag counts only if the last heartbeat is under six hours old. A
            // flag older than that is ignored and the normal update checks run.
            if (device.UpdateInProcess && device.LastHeartbeat.AddHours(6) > DateTimeOffset.Now)
            {
                return DeviceStatusUi.UpdatingNow;
            }

            // The agent reports a broken Windows Update subsystem directly.
            var winUpdateHealth = agentInfo?.SystemInfo?.WindowsUpdateHealth;
            if (winUpdateHealth != null && string.Equals(winUpdateHealth.Status, "Error", StringComparison.OrdinalIgnoreCase))
            {
                return DeviceStatusUi.WinUpdateError;
            }

            var updatesInfo = agentInfo?.SystemInfo?.Updates;
            // With no update inventory from the agent, the status is Unknown rather than up to
            // date.
            if (updatesInfo == null)
            {
                return DeviceStatusUi.Unknown;
            }

            if (agentInfo?.SystemInfo?.OS != null && deviceSettings.CheckOSVersion)
            {
                // Asks the service for the OS SLA result instead of reading
                // device.IsOperationSystemMeetSla, which GetDeviceStatusBySettings uses when its
                // OS check is not skipped.
                bool isOperationSystemMeetSla = await _proxyProvider.WindowsAgent.IsDeviceOperationSystemMeetSlaAsync(device.ID);

                // return OS version status
                if (!isOperationSystemMeetSla)
                {
                    return DeviceStatusUi.OperaionSystemVersionErr;
                }
            }

            // skipEndOfServicingCheck is true because the OS check has already run here against
            // the service.
            return GetDeviceStatusBySettings(deviceSettings, device, agentInfo, skipEndOfServicingCheck: true);
        }

        private static int? GetCriticalUpdateSlaDays(OrganizationDeviceSettingsUi settings, DeviceInfo device)
        {
            // A baseline of 30 days is used when the settings have no patch-management SLA.
            var baseline = settings.WindowsPatchManagement?.SLAForNumberOfDays ?? 30;
            // The effective cloud update mode comes from the template mode and the device's
            // readiness, falling back to Off.
            var mode = CloudUpdateModeResolver.GetEffectiveMode(settings.CloudUpdateTemplateMode,
                device.CloudUpdateReadiness, CloudUpdateFallbackModeEnum.Off);
            // Combines the baseline with the deferral, deadline, grace and pause settings for that
            // mode. A null result means no age-based deadline applies, and the overdue check in
            // the status and breach methods is then skipped.
            return CloudUpdateSlaRules.GetCriticalUpdateSlaDays(baseline, mode, settings.QualityUpdatesDeferralPeriodInDays,
                settings.DeadlineForQualityUpdatesInDays, settings.DeadlineGracePeriodInDays,
                settings.QualityUpdatesPaused);
        }

        private DeviceStatusUi GetDeviceStatusBySettings(OrganizationDeviceSettingsUi settings, DeviceInfo device, AgentInfo? agentInfo, bool skipEndOfServicingCheck = false)
        {
            // Checks are ordered by priority, and the first match wins: updating now, Windows
            // Update error, unknown, OS version, overdue or failed updates, pending updates, then
            // up to date.
            if (device.UpdateInProcess && device.LastHeartbeat.AddHours(6) > DateTimeOffset.Now)
            {
                return DeviceStatusUi.UpdatingNow;
            }

            var winUpdateHealth = agentInfo?.SystemInfo?.WindowsUpdateHealth;
            if (winUpdateHealth != null && string.Equals(winUpdateHealth.Status, "Error", StringComparison.OrdinalIgnoreCase))
            {
                return DeviceStatusUi.WinUpdateError;
            }

            // Computed before the null check on update data, so it runs even when the result is
            // Unknown.
            var criticalUpdateSlaDays = GetCriticalUpdateSlaDays(settings, device);

            var updatesInfo = agentInfo?.SystemInfo?.Updates;
            if (updatesInfo == null)
            {
                return DeviceStatusUi.Unknown;
            }

            // This OS check uses the device's stored SLA flag and only runs when the caller has
            // not already checked the OS.
            if (!skipEndOfServicingCheck && agentInfo?.SystemInfo?.OS != null && settings.CheckOSVersion && !device.IsOperationSystemMeetSla)
            {
                // return OS version status
                return DeviceStatusUi.OperaionSystemVersionErr;
            }

            // Optional updates are excluded only from the general Updates list; every critical,
            // security, service-pack and rollup entry counts. The list is materialized because it
            // is scanned twice.
            DeviceInfo_Update[] allVisibleUpdates = updatesInfo.CriticalUpdates.Concat(updatesInfo.SecurityUpdates)
                .Concat(updatesInfo.ServicePacks).Concat(updatesInfo.UpdateRollups)
                .Concat(updatesInfo.Updates.Where(x => !x.IsOptional))
                .ToArray();

            // An update is overdue when its last deployment change plus the SLA days falls before
            // the clock's current local time. For example, with a 30-day SLA, an update last
            // changed 35 days ago is 5 days past its deadline, so the status is
            // NotInstalledUpdatesErr.
            if (criticalUpdateSlaDays != null && Array.Exists(allVisibleUpdates,
                    x => x.LastDeploymentChangeTime.AddDays(criticalUpdateSlaDays.Value) < _clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime))
            {
                return DeviceStatusUi.NotInstalledUpdatesErr;
            }

            // Any reported failed update also makes the status an error, even when nothing is
            // overdue.
            if (updatesInfo.FailedUpdates?.Any() == true)
            {
                return DeviceStatusUi.NotInstalledUpdatesErr;
            }

            if (allVisibleUpdates.Any())
            {
                // Pending updates that are within the SLA and have no failures only produce the
                // non-error status.
                return DeviceStatusUi.NotInstalledUpdates;
            }

            return DeviceStatusUi.UpToDate;
        }

        private SlaBreachReasonUi GetSlaBreachReason(OrganizationDeviceSettingsUi settings, DeviceInfo device, AgentInfo? agentInfo)
        {
            var updatesInfo = agentInfo?.SystemInfo?.Updates;
            // Without update data, no reason is reported, and that includes a Windows Update
            // health error.
            if (updatesInfo == null)
            {
                return SlaBreachReasonUi.None;
            }

            // Reasons are OR-ed together as flags, so a device can carry several at once. This
            // differs from the status, where only the first match is returned.
            SlaBreachReasonUi result = SlaBreachReasonUi.None;

            var criticalUpdateSlaDays = GetCriticalUpdateSlaDays(settings, device);
            IEnumerable<DeviceInfo_Update> allVisibleUpdates = updatesInfo.CriticalUpdates.Concat(updatesInfo.SecurityUpdates)
                .Concat(updatesInfo.ServicePacks).Concat(updatesInfo.UpdateRollups)
                .Concat(updatesInfo.Updates.Where(x => !x.IsOptional));

            // The current time is read once and used for every update in the comparison.
            var now = _clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime;

            if (criticalUpdateSlaDays != null && allVisibleUpdates.Any(x => x.LastDeploymentChangeTime.AddDays(criticalUpdateSlaDays.Value) < now))
            {
                // Uses the same overdue rule as GetDeviceStatusBySettings. For example, with a
                // 30-day SLA, an update changed 31 days ago sets this flag.
                result |= SlaBreachReasonUi.PatchSlaBreached;
            }

            if (updatesInfo.FailedUpdates?.Any() == true)
            {
                result |= SlaBreachReasonUi.SlaExceeded;
            }

            var winUpdateHealth = agentInfo?.SystemInfo?.WindowsUpdateHealth;
            if (winUpdateHealth != null && string.Equals(winUpdateHealth.Status, "Error", StringComparison.OrdinalIgnoreCase))
            {
                result |= SlaBreachReasonUi.WindowsUpdateError;
            }

            return result;
        }

        // load settings for device from cache or from service
        public async System.Threading.Tasks.Task<OrganizationDeviceSettingsUi> GetDeviceSettings(int itemId, int? settingId, DeviceType deviceType)
        {
            // The cache key joins item, setting and device type, and a null settingId becomes an
            // empty segment, as in "12__" followed by the type. The entry expires 30 seconds after
            // creation, so saved settings changes can take up to 30 seconds to show in device
            // status.
            OrganizationDeviceSettingsUi deviceSettings = await _cacheService.GetOrCreateAbsoluteAsync(
                $"{itemId}_{settingId}_{deviceType}", TimeSpan.FromSeconds(30), async () =>
                {
                    OrganizationDeviceSettings settings = await _proxyProvider.WindowsAgent.GetOrganizationDeviceSettingsBySettingIdAsync(itemId, settingId, deviceType);
                    return settings.ToOrganizationDeviceSettingsUi();
                });
            return deviceSettings;
        }

        private string? GetExternalIpAddress(DevicePropertyFilterUi ipAddressVersion, AgentInfo? agentInfo)
        {
            var ip = agentInfo?.SystemInfo?.Ip;
            if (ip == null)
            {
                return null;
            }

            // IPv4 mode rejects any address containing ':' and trims the result. IPv6 mode prefers
            // the dedicated IPv6 field, trimmed, and otherwise falls back to ExternalIp only if
            // that holds a colon, untrimmed. Any other filter value yields null.
            string? result = ipAddressVersion switch
            {
                DevicePropertyFilterUi.AllowAllV4Network => string.IsNullOrEmpty(ip.ExternalIp) || ip.ExternalIp.Contains(':') ? null : ip.ExternalIp.Trim(),
                DevicePropertyFilterUi.AllowAllV6Network => string.IsNullOrEmpty(ip.ExternalIpV6) ? (ip.ExternalIp?.Contains(':') ?? false) ? ip.ExternalIp : null : ip.ExternalIpV6.Trim(),
                _ => null
            };

            return result;
        }

        private async System.Threading.Tasks.Task<decimal[]?> GetGeolocationByOrgLocationId(int itemId, int? orgLocationId)
        {
            // A device without an organization location gets no geolocation, and no service call
            // is made.
            if (orgLocationId == null)
            {
                return null;
            }

            var orgGeo = await _proxyProvider.WindowsAgent.GeocodeOrganizationLocationAsync(itemId, orgLocationId.Value);
            return orgGeo;
        }

        private async System.Threading.Tasks.Task<decimal[]?> GetGeolocationByExternalIp(string? externalIp)
        {
            // Blank or whitespace-only addresses skip the database lookup.
            if (string.IsNullOrWhiteSpace(externalIp))
            {
                return null;
            }
            var geolocationData = await _proxyProvider.Servers.GetIpGeolocationDataFromDbAsync(externalIp);
            return BuildLocationLatLon(geolocationData);
        }

        private decimal[]? BuildLocationLatLon(IpGeolocationDataDbModel? geolocationData)
        {
            if (geolocationData == null)
            {
                return null;
            }

            var locationLatitude = (decimal)geolocationData.LocationLatitude;
            var locationLongitude = (decimal)geolocationData.LocationLongitude;
            // A latitude and longitude of exactly 0,0 is treated as no location and returns null.
            // Otherwise the array holds latitude first, then longitude.
            var value = (locationLatitude == default && locationLongitude == default) ? null : new decimal[] { locationLatitude, locationLongitude };
            return value;
        }

        private decimal[]? BuildLocationLatLon(double? latitude, double? longitude)
        {
            // Both coordinates must be present. Unlike the database overload, there is no 0,0
            // check, so 0,0 still produces an array.
            if (latitude == null || longitude == null)
            {
                return null;
            }

            // Converting a double to decimal throws OverflowException for NaN, infinity or values
            // outside decimal's range.
            var locationLatitude = (decimal)latitude;
            var locationLongitude = (decimal)longitude;

            decimal[]? value = new decimal[] { locationLatitude, locationLongitude };
            return value;
        }

        // Maps the telemetry period to its time span.
        private TimeSpan GetTelemetryPeriod(TelemetryPeriod? telemetryPeriod) => telemetryPeriod switch
        {
            TelemetryPeriod.Every24Hours => TimeSpan.FromHours(24),
            TelemetryPeriod.Every2Day => TimeSpan.FromDays(2),
            TelemetryPeriod.Every7Days => TimeSpan.FromDays(7),
            TelemetryPeriod.Every6Hours => TimeSpan.FromHours(6),
            TelemetryPeriod.EveryHour => TimeSpan.FromHours(1),
            _ => throw new IndexOutOfRangeException()
        };
    }
}
