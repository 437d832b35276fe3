/*
 * Saves a Windows agent settings record for a device from a UI model and returns the id that the
 * Windows agent proxy gives back. It loads the current settings, optionally copied from another
 * record, and binds them to an item when needed. It then copies each model value into its keyed
 * slot and persists the result. For item-scoped saves it then reconciles device groups, a
 * devices-group sync task, audit records and Intune template syncs, comparing values taken before
 * the overwrite with the new ones. Those old values must be read before their keys are assigned,
 * so the order of the steps matters.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization
{
    public partial class DevicesService : IScopedService
    {
        /// <summary>
        /// Builds the full settings record in memory, persists it with one
        /// CreateOrUpdateWinAgentSettingsAsync call, and runs every follow-up remote call only
        /// after that save, using the returned id; a null itemId skips the auto-enroll locations
        /// and all follow-up work.
        /// </summary>
        public async Task<int> SaveSingleDevice(int id, WinAgentSettingsUi model, int? itemId, int? packageId,
            int? copyFromId = null)
        {
            // A missing copyFromId is passed on as 0; the loaded object is changed in place by
            // everything below.
            var winAgentSettings = await LoadCurrentSettings(id, itemId, copyFromId ?? 0);
            
            // When the loaded record has no item but the caller gives one, it is bound to that
            // item. If it also has no parent and a positive Id, it becomes the parent of the
            // record being saved. Example: loaded Id 42, ParentId null, ItemId null, itemId 7
            // gives ItemId 7, ParentId 42, Id 0.
            if(!winAgentSettings.ItemId.HasValue && itemId.HasValue)
            {
                winAgentSettings.ItemId = itemId;

                if (!winAgentSettings.ParentId.HasValue && winAgentSettings.Id > 0)
                {
                    winAgentSettings.ParentId = winAgentSettings.Id;
                    winAgentSettings.Id = 0;
                }
            }
            
            // Reflection gathers every model property whose name starts with "BoolProperty" and
            // casts its value to ISetting; a matching property whose value is not an ISetting
            // makes the cast throw.
            var boolArrayPropertyInfo = model.GetType().GetProperties().Where(o => o.Name.StartsWith("BoolProperty")).Select(o => (ISetting)o.GetValue(model)).ToArray();
            var securityArrayPropertyInfo = model.GetType().GetProperties().Where(o => o.Name.StartsWith("SecurityProperty"))
                .Select(o => (ISetting)o.GetValue(model)).ToArray();
            
            // Union merges both groups and drops repeats by the default equality comparer, so one
            // setting object is never applied twice.
            foreach (var boolPropertyInfo in boolArrayPropertyInfo.Union(securityArrayPropertyInfo))
            {
                // First throws if no known key has this name, so every reflected setting must
                // carry a key that exists in WinAgentSettingsKey.Keys.
                var agentSettingKey = WinAgentSettingsKey.Keys.First(o => o.Name == boolPropertyInfo?.Key);
                var settingsValue = winAgentSettings.GetValue(boolPropertyInfo?.Key); 
                
                // BoolValue is kept only for Bool or MultiValue keys and cleared to null for
                // others; a setting that is not a Setting<bool> also yields null. AllowUserControl
                // is stored only for inheritable keys.
                settingsValue.BoolValue = (agentSettingKey.Type == WinAgentSettingsKeyType.Bool || agentSettingKey.Type == WinAgentSettingsKeyType.MultiValue) ? (boolPropertyInfo as Setting<bool>)?.Value : null;
                settingsValue.AllowUserControl = agentSettingKey.IsInheritable ? boolPropertyInfo?.AllowUserControl : null;
            }
            
            // Unlike the loop above, internet-zone settings get BoolValue whatever the key type,
            // and AllowUserControl is read through the Setting<bool> cast, so a non-bool setting
            // stores null there.
            var securityArrayPropertyInfoE = model.GetType().GetProperties().Where(o => o.Name.StartsWith("InternetZoneProperty")).Select(o => (ISetting)o.GetValue(model)).ToArray();
            foreach (var securityPropertyInfo in securityArrayPropertyInfoE)
            {
                var agentSettingKey = WinAgentSettingsKey.Keys.First(o => o.Name == securityPropertyInfo?.Key);
                var settingsValue = winAgentSettings.GetValue(securityPropertyInfo?.Key);
                settingsValue.BoolValue = (securityPropertyInfo as Setting<bool>)?.Value;
                settingsValue.AllowUserControl = agentSettingKey.IsInheritable ? (securityPropertyInfo as Setting<bool>)?.AllowUserControl : null;
            }
            
            // Only single-device records take their name from the model; other record types keep
            // the loaded name.
            if (winAgentSettings.Type == WinAgentSettingsType.SingleDeviceSetting)
            {
                winAgentSettings.Name = model.Name;
            }

            // Scalar values are copied straight from each model setting's Value, so a null in the
            // model clears the stored value rather than keeping the old one.
            winAgentSettings[WinAgentSettingsKey.TsPrinterUrl].StringValue = model.TsPrinterUrl.Value;
            winAgentSettings[WinAgentSettingsKey.TsScanUrl].StringValue = model.TsScanUrl.Value;
            winAgentSettings[WinAgentSettingsKey.MaxUploadSize].IntValue = model.MaxUploadSize.Value;
            winAgentSettings[WinAgentSettingsKey.WsusServerUrl].StringValue = model.WsusServerUrl.Value;

            // Set stores a structured value, unlike the typed StringValue, IntValue and BoolValue
            // slots used for the simple keys.
            winAgentSettings[WinAgentSettingsKey.WsusOsForFeatureUpdateGroup]
                .Set(model.WsusOsForFeatureUpdateGroup.Value);
            
            winAgentSettings[WinAgentSettingsKey.LowSpaceAlert].IntValue = model.LowSpaceAlert.Value;
            winAgentSettings[WinAgentSettingsKey.ConnectionAlertsMins].IntValue = model.ConnectionAlertsMins.Value;
            winAgentSettings[WinAgentSettingsKey.NumberOfDaysBeforeOrphaned].IntValue =
                model.NumberOfDaysBeforeOrphaned.Value;

            winAgentSettings[WinAgentSettingsKey.RemoteAppFolderName].StringValue = model.RemoteAppFolderName.Value;
            
            winAgentSettings[WinAgentSettingsKey.ScreenConnectUrl].StringValue = model.ScreenConnectUrl.Value;
            winAgentSettings[WinAgentSettingsKey.ScreenConnectUserName].StringValue = model.ScreenConnectUserName.Value;
            winAgentSettings[WinAgentSettingsKey.AllowUseCredentialsForPeers].BoolValue =
                model.AllowUseCredentialsForPeers.Value;

            winAgentSettings[WinAgentSettingsKey.UsedScreenSaver].IntValue = (int?)model.UsedScreenSaver.Value;
            winAgentSettings[WinAgentSettingsKey.ScreenSaveTimeOut].IntValue = model.ScreenSaveTimeOut.Value;
            winAgentSettings[WinAgentSettingsKey.ScreenSaverIsSecure].BoolValue = model.ScreenSaverIsSecure.Value;
            
            winAgentSettings[WinAgentSettingsKey.PowerManagementSleepTimeout].IntValue = model.PowerManagementSleepTimeout.Value;
            winAgentSettings[WinAgentSettingsKey.PowerManagementSleepTimeoutDCPower].IntValue = model.PowerManagementSleepTimeoutDCPower.Value;
            winAgentSettings[WinAgentSettingsKey.PowerManagementDisplayTimeout].IntValue = model.PowerManagementDisplayTimeout.Value;
            winAgentSettings[WinAgentSettingsKey.PowerManagementDisplayTimeoutDCPower].IntValue = model.PowerManagementDisplayTimeoutDCPower.Value;

            winAgentSettings[WinAgentSettingsKey.LogAnalyticsUrl32].StringValue = model.LogAnalyticsUrl32.Value;
            winAgentSettings[WinAgentSettingsKey.LogAnalyticsUrl64].StringValue = model.LogAnalyticsUrl64.Value;
            winAgentSettings[WinAgentSettingsKey.AzureMonitorUrl].StringValue = model.AzureMonitorUrl.Value;
            winAgentSettings[WinAgentSettingsKey.LogAnalyticsDependencyUrl].StringValue = model.LogAnalyticsDependencyUrl.Value;
            winAgentSettings[WinAgentSettingsKey.LogAnalyticsRulesUrl].StringValue = model.LogAnalyticsRulesUrl.Value;
            
            winAgentSettings[WinAgentSettingsKey.UploadTimeout].IntValue = model.UploadTimeout.Value;
            winAgentSettings[WinAgentSettingsKey.WarrantyInfoHpApiUrl].StringValue = model.WarrantyInfoHpApiUrl.Value;

            // Secrets go through SaveSecret with the model's UseExisting flag next to the new
            // value instead of a direct assignment.
            SaveSecret(winAgentSettings, WinAgentSettingsKey.WarrantyInfoHpApiKey, model.UseExistingWarrantyInfoHpApiKey, model.WarrantyInfoHpApiKey.Value);

            winAgentSettings[WinAgentSettingsKey.MimecastForOutlookUrl].StringValue = model.MimecastForOutlookUrl.Value;
            winAgentSettings[WinAgentSettingsKey.MimecastForOutlookUrlX64].StringValue = model.MimecastForOutlookUrlX64.Value;
            winAgentSettings[WinAgentSettingsKey.SetupO365Url].StringValue = model.SetupO365Url.Value;
            // This key is written through the general Value slot rather than StringValue.
            winAgentSettings[WinAgentSettingsKey.PurviewInfoProtectionUrl].Value = model.PurviewInfoProtectionUrl.Value;

            winAgentSettings[WinAgentSettingsKey.MicrosoftTeamsUrl].StringValue = model.MicrosoftTeamsUrl.Value;
            winAgentSettings[WinAgentSettingsKey.MicrosoftTeamsUrlX64].StringValue = model.MicrosoftTeamsUrlX64.Value;

            winAgentSettings[WinAgentSettingsKey.GoogleChromeUrl].StringValue = model.GoogleChromeUrl.Value;
            winAgentSettings[WinAgentSettingsKey.AcrobatReaderUrl].StringValue = model.AcrobatReaderUrl.Value;

            winAgentSettings[WinAgentSettingsKey.MicrosoftDefenderDeployEnabled].BoolValue = model.MicrosoftDefenderDeployEnabled.Value;
            winAgentSettings[WinAgentSettingsKey.EnrollMicrosoftAutopilot].BoolValue = model.EnrollMicrosoftAutopilot.Value;

            // These four snapshots must be taken before the assignments below and at the
            // CloudUpdateMode line overwrite them. A missing flag counts as false and missing
            // profile ids as empty strings.
            var oldAzureDevicesGroupEnabled = winAgentSettings[WinAgentSettingsKey.AzureDevicesGroupEnabled].BoolValue ?? false;
            var oldCloudUpdateMode = (CloudUpdateModeEnumUi?)winAgentSettings[WinAgentSettingsKey.CloudUpdateMode].IntValue;
            var oldWindowsAutopilotProfileId = winAgentSettings[WinAgentSettingsKey.WindowsAutopilotProfileId].StringValue ?? string.Empty;
            var oldEspProfileId = winAgentSettings[WinAgentSettingsKey.EspProfileId].StringValue ?? string.Empty;

            winAgentSettings[WinAgentSettingsKey.AzureDevicesGroupEnabled].BoolValue = model.AzureDevicesGroupEnabled.Value;
            winAgentSettings[WinAgentSettingsKey.WindowsAutopilotProfileId].StringValue = model.WindowsAutopilotProfileId.Value;
            winAgentSettings[WinAgentSettingsKey.EspProfileId].StringValue = model.EspProfileId.Value;

            // The Defender key is formatted by GetFormattedMicrosoftDefenderDeployKey before it
            // reaches SaveSecret.
            SaveSecret(winAgentSettings, WinAgentSettingsKey.MicrosoftDefenderDeployKey, model.UseExistingMicrosoftDefenderDeployKey, GetFormattedMicrosoftDefenderDeployKey(model.MicrosoftDefenderDeployKey.Value));
            
            winAgentSettings[WinAgentSettingsKey.MicrosoftDefenderAllowSampleCollections].BoolValue = model.MicrosoftDefenderAllowSampleCollections.Value;

            winAgentSettings[WinAgentSettingsKey.IntuneDeviceOwnership].IntValue = (int?)model.IntuneDeviceOwnership.Value;
            // A workspace id of 0 is stored as null, so 0 and "none" are saved the same way.
            // Example: 0 gives null, 15 gives 15.
            winAgentSettings[WinAgentSettingsKey.LogAnalyticsWorkspaceId].IntValue = model.LogAnalyticsWorkspaceId.Value==0 ? null : model.LogAnalyticsWorkspaceId.Value;

            winAgentSettings[WinAgentSettingsKey.TrustedSites].Set(model.TrustedSites.Value);

            // GetAzureIoTHubSettings also receives the settings object, which by now already holds
            // the values assigned above.
            winAgentSettings[WinAgentSettingsKey.AzureIoTHub].Set(GetAzureIoTHubSettings(model, winAgentSettings));

            // The SLA notification interval is normalized on the model's own object before that
            // object is stored on the next statement.
            if (model.WindowsPatchManagement.Value != null)
            {
                model.WindowsPatchManagement.Value.SlaNotificationIntervalHours = WindowsPatchManagement.NormalizeSlaNotificationIntervalHours(model.WindowsPatchManagement.Value.SlaNotificationIntervalHours);
            }

            winAgentSettings[WinAgentSettingsKey.WindowsPatchManagement].Set(model.WindowsPatchManagement.Value);
            winAgentSettings[WinAgentSettingsKey.WindowsUpdateSettings].Set(GetWindowsUpdateSettings(model.WindowsUpdateSettings.Value));
            winAgentSettings[WinAgentSettingsKey.CloudUpdateMode].IntValue = (int?)model.CloudUpdateMode.Value;
            winAgentSettings[WinAgentSettingsKey.CloudUpdateSettings].Set(model.CloudUpdateSettings.Value);

            winAgentSettings[WinAgentSettingsKey.InternetZoneSettings].Set(GetInternetZoneSettings(model.InternetZoneSettings.Value));
            winAgentSettings[WinAgentSettingsKey.PhishAlertOutlookPluginUrl].StringValue = model.PhishAlertOutlookPluginUrl.Value;

            SaveSecret(winAgentSettings, WinAgentSettingsKey.PhishAlertOutlookPluginLicenseKey, model.UseExistingPhishAlertOutlookPluginLicenseKey, model.PhishAlertOutlookPluginLicenseKey.Value);

            winAgentSettings[WinAgentSettingsKey.AgentPackage].StringValue = model.AgentPackage.Value;

            winAgentSettings[WinAgentSettingsKey.DeviceLocalAdminEnabled].BoolValue = model.DeviceLocalAdminEnabled.Value;
            winAgentSettings[WinAgentSettingsKey.DeviceLocalAdmin].StringValue = model.DeviceLocalAdmin.Value;

            winAgentSettings[WinAgentSettingsKey.AutoRotateLocalAdminPassword].BoolValue = model.AutoRotateLocalAdminPassword.Value;
            winAgentSettings[WinAgentSettingsKey.AutoRotateLocalAdminPasswordInterval].IntValue = model.AutoRotateLocalAdminPasswordInterval.Value;

            winAgentSettings[WinAgentSettingsKey.CleanupSettings].Set(GetCleanupSettings(model.CleanupSettings.Value));
            winAgentSettings[WinAgentSettingsKey.WingetSettings].Set(GetWingetSettings(model.WingetSettings.Value));
            winAgentSettings[WinAgentSettingsKey.FirewallSettings].Set(GetFirewallSettings(model.FirewallSettings.Value));

            winAgentSettings[WinAgentSettingsKey.DexEventSettings].Set(GetDexEventSettings(model.DexEventSettings.Value));
            winAgentSettings[WinAgentSettingsKey.DiagnosticsSettings].Set(GetDiagnosticsSettings(model.DiagnosticsSettings.Value));

            // This reads the Intune settings as loaded, before the next line overwrites them; the
            // later change check compares against it.
            var updatedIntuneSettings = winAgentSettings[WinAgentSettingsKey.IntuneSettings].Get<DeviceIntuneSettings>();
            winAgentSettings[WinAgentSettingsKey.IntuneSettings].Set(GetIntuneSettings(model.IntuneSettings.Value));

            // Same pattern as the Intune settings: the compliance template is captured before it
            // is replaced.
            var updatedIntuneCompliance = winAgentSettings[WinAgentSettingsKey.IntuneCompliance].Get<IntuneComplianceDeviceTemplate>();
            winAgentSettings[WinAgentSettingsKey.IntuneCompliance].Set(GetIntuneCompliance(model.IntuneCompliance.Value));

            SaveSecret(winAgentSettings, WinAgentSettingsKey.ScreenConnectPassword, model.UseExistingScreenConnectPassword, model.ScreenConnectPassword.Value);
            SaveSecret(winAgentSettings, WinAgentSettingsKey.WarrantyInfoHpApiSecret, model.UseExistingWarrantyInfoHpApiSecret, model.WarrantyInfoHpApiSecret.Value);
            // The geolocation key has its own helper rather than SaveSecret, though it gets the
            // same UseExisting flag and new value.
            SaveGeolocationApiKey(winAgentSettings, model.UseExistingGeolocationApiKey, model.GeolocationApiKey.Value);

            // Auto-enroll locations are written only for item-scoped saves. Selected joins the
            // chosen ids with commas (ids 3 and 8 give "3,8", and null gives ""), All is stored as
            // "-1", and any other choice stores an empty string.
            if (itemId.HasValue)
            {
                winAgentSettings[WinAgentSettingsKey.IntuneAutoEnrollDeviceLocations].Value = model.IntuneAutoEnrollDeviceLocationsSelected switch
                {
                    IntuneAutoEnrollDeviceLocations.Selected => string.Join(",", (model.IntuneAutoEnrollDeviceLocations.Value ?? Array.Empty<int>())),
                    IntuneAutoEnrollDeviceLocations.All => "-1",
                    _ => string.Empty
                };
            }

            // The id returned here feeds every follow-up call below and is the method's result.
            var servicePackageId = await _proxyProvider.WindowsAgent.CreateOrUpdateWinAgentSettingsAsync(winAgentSettings);
            if (itemId.HasValue)
            {
                // The organization is loaded for its OrganizationId and Name, which the sync task
                // and audit records need.
                var organization = await _proxyProvider.Organizations.GetOrganizationAsync(itemId.Value);
                var cloudUpdateMode = model.CloudUpdateMode.Value;
                // Cloud updating counts as enabled when device groups are on or the update mode is
                // Windows Update for Business or Autopatch.
                var cloudUpdateModeEnabledInUi = model.AzureDevicesGroupEnabled.Value
                    || cloudUpdateMode is CloudUpdateModeEnumUi.WindowsUpdateForBusiness or CloudUpdateModeEnumUi.Autopatch;

                // The sync task is set whenever cloud updating is enabled or any tracked value
                // changed. Profile ids are compared ignoring case under the current culture. For
                // example, turning groups off still calls it, with false, because the flag
                // changed.
                if (cloudUpdateModeEnabledInUi
                    || oldAzureDevicesGroupEnabled != model.AzureDevicesGroupEnabled.Value
                    || cloudUpdateMode != oldCloudUpdateMode 
                    || !string.Equals(oldWindowsAutopilotProfileId, model.WindowsAutopilotProfileId.Value, StringComparison.CurrentCultureIgnoreCase)
                    || !string.Equals(oldEspProfileId, model.EspProfileId.Value, StringComparison.CurrentCultureIgnoreCase))
                {
                    // A missing packageId is passed as 0.
                    await SetDevicesGroupSyncTask(packageId.GetValueOrDefault(), organization.OrganizationId, cloudUpdateModeEnabledInUi);
                    
                    if (cloudUpdateModeEnabledInUi)
                    {
                        // The audit record uses the record name, or the package id formatted with
                        // the invariant culture when the name is null.
                        await WriteDevicesGroupSyncScheduledAuditRecord(winAgentSettings.Name ?? servicePackageId.ToString(CultureInfo.InvariantCulture), servicePackageId, organization.OrganizationId, organization.Name, itemId.Value);
                    }
                }

                // A device group is created only on a false-to-true change of the flag; saving
                // with it already on makes no create call.
                if (!oldAzureDevicesGroupEnabled && model.AzureDevicesGroupEnabled.Value)
                {
                    await _proxyProvider.MicrosoftOnline.CreateDevicesGroupAsync(itemId.Value, servicePackageId);
                }
                
                // On a true-to-false change, the audit record is written before the group is
                // deleted.
                if (oldAzureDevicesGroupEnabled && !model.AzureDevicesGroupEnabled.Value)
                {
                    await WriteDevicesGroupTurnedOffAuditRecord(winAgentSettings.Name ?? servicePackageId.ToString(CultureInfo.InvariantCulture), servicePackageId, organization.OrganizationId, itemId.Value);
                    await _proxyProvider.MicrosoftOnline.DeleteDevicesGroupAsync(itemId.Value, servicePackageId);
                }
                
                // GetIntuneSettings is called again to build the new value for comparison with the
                // value captured before the overwrite; the template sync runs only when they
                // differ.
                if (CheckIfIntuneSettingsChanged(updatedIntuneSettings, GetIntuneSettings(model.IntuneSettings.Value)))
                {
                    await _proxyProvider.MicrosoftOnline.SyncIntuneDevicesTemplateSettingsAsync(itemId.Value, servicePackageId);
                }

                // The compliance template is compared the same way and is synced only when the
                // check reports a change.
                if (CheckIfIntuneComplianceChanged(updatedIntuneCompliance, GetIntuneCompliance(model.IntuneCompliance.Value)))
                {
                    await _proxyProvider.MicrosoftOnline.SyncIntuneComplianceTemplateSettingsAsync(itemId.Value, servicePackageId);
                }
            }

            // The proxy's id is returned even when the item-scoped follow-up work was skipped
            // because itemId was null.
            return servicePackageId;
        }
    }
}
