/*
 * Builds the editable view model of a Windows agent settings policy from the stored key values of
 * the current policy and an optional parent policy. Reflection pairs each public static
 * WinAgentSettingsKey field with the WinAgentSettingsUi property of the same name, creates a
 * Setting<T> for that property's type, and fills its permission flags and Value. Complex types are
 * read from JSON or a comma list in per-type branches that supply defaults for empty values, and
 * those branches skip the parent value. Plain types go through Convert.ChangeType with a JSON
 * fallback and also get a ParentValue. After the loop the method derives the auto-enroll location
 * mode, computes the stored-secret flags before passing those settings to BlankSecret, and finally
 * hands the model to SetTopLevelDefaultWinAgentSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public partial class DevicesService : IScopedService
{
    /// <summary>
    /// Converts current into a WinAgentSettingsUi. parent may be null, but current must not be,
    /// since its members and indexer are read unconditionally. isTopLevelPolicy changes only how
    /// AllowUserControl is recomputed and whether trusted sites are marked inherited; it is also
    /// passed on to SetTopLevelDefaultWinAgentSettings.
    /// </summary>
    internal WinAgentSettingsUi GetWinAgentSettings(bool isTopLevelPolicy, WinAgentSettings current,
        WinAgentSettings parent)
    {
        // Header fields are copied directly. Type stays null when current.Type has no value, and
        // ParentIsNotNull records whether a parent was supplied, because parent itself is not
        // stored on the model.
        var ui = new WinAgentSettingsUi
        {
            Name = current.Name,
            Type = current.Type is { } type ? Mapper.WebMapper.ToWinAgentSettingsTypeUi(type) : null,
            ItemId = current.ItemId,
            ParentId = current.ParentId,
            ParentIsNotNull = parent is not null
        };

        // Only public static fields whose declared type is WinAgentSettingsKey are visited, so
        // other static members of that type are ignored. The visiting order follows reflection's
        // field order, and no branch below depends on that order.
        foreach (var winAgentSetting in
                 typeof(WinAgentSettingsKey).GetFields(BindingFlags.Public | BindingFlags.Static).Where(o =>
                     o.FieldType == typeof(WinAgentSettingsKey)))
        {
            // Keys are matched to UI properties by exact field name. A key with no public property
            // of that name on WinAgentSettingsUi is skipped and is absent from the result.
            var prop = typeof(WinAgentSettingsUi).GetProperty(winAgentSetting.Name);
            if (prop is null)
            {
                continue;
            }

            // GetValue(null) reads the static field. A field that holds null fails the pattern and
            // is skipped.
            if (winAgentSetting.GetValue(null) is not WinAgentSettingsKey settingKey)
            {
                continue;
            }

            // The property's first generic argument becomes T, and a new Setting<T> is built from
            // it. For example, a property typed Setting<bool> yields T = bool and a new
            // Setting<bool>. First() throws InvalidOperationException if a matched property type
            // has no generic arguments.
            var settingPropType = typeof(Setting<>);
            var settingGenericType = prop.PropertyType.GenericTypeArguments.First();
            var @class = settingPropType.MakeGenericType(settingGenericType);
            var instance = Activator.CreateInstance(@class);
            if (instance is null)
            {
                continue;
            }

            // Permission data is written through the non-generic ISetting interface, so this part
            // is the same for every T.
            var setting = (ISetting)instance;
            // Type and IsInheritable come from the key's own definition, while Key and
            // AllowUserControl come from current's stored entry for that key.
            setting.Type = Mapper.WebMapper.ToWinAgentSettingsKeyTypeUi(settingKey.Type);
            setting.Key = current[settingKey].Key;
            setting.IsInheritable = settingKey.IsInheritable;
            // A stored AllowUserControl of null counts as false.
            setting.AllowUserControl = current[settingKey].AllowUserControl ?? false;
            // With no parent this is true. With a parent it is true only when the parent's flag is
            // exactly true, so both null and false give false.
            setting.ParentAllowUserControl = parent is null || parent[settingKey].AllowUserControl == true;

            // Non-software keys have their AllowUserControl recomputed when the policy is
            // top-level and the key is Core or inheritable, or when the policy is not top-level
            // and the key is both Core and inheritable.
            if (settingKey.Type != WinAgentSettingsKeyType.Software)
            {
                if ((isTopLevelPolicy && settingKey.Type == WinAgentSettingsKeyType.Core) ||
                    (isTopLevelPolicy && settingKey.IsInheritable) ||
                    (!isTopLevelPolicy && settingKey.Type == WinAgentSettingsKeyType.Core && settingKey.IsInheritable))
                {
                    // For an inheritable key this expression equals the value already set from
                    // current. In effect, only a top-level, non-inheritable Core key changes here,
                    // and it is forced to false even if true is stored.
                    setting.AllowUserControl = settingKey.IsInheritable && (current[settingKey].AllowUserControl ?? false);
                }
            }

            if (settingKey.Type == WinAgentSettingsKeyType.Software)
            {
                // For software keys the recompute runs on top-level policies or for inheritable
                // keys. An inheritable key keeps its stored flag, a top-level non-inheritable key
                // gets false, and a non-top-level non-inheritable key keeps whatever is stored.
                if (isTopLevelPolicy || settingKey.IsInheritable)
                {
                    setting.AllowUserControl = settingKey.IsInheritable && (current[settingKey].AllowUserControl ?? false);
                }
            }

            // Value and ParentValue are looked up by name on the constructed Setting<T>, because
            // their type is only known at run time.
            var propertyInfo = instance.GetType().GetProperty("Value");
            var parentPropertyInfo = instance.GetType().GetProperty("ParentValue");

            // If the constructed type has no Value property, all value branches are skipped, but
            // ParentValue and the closing assignment still run.
            if (propertyInfo is not null)
            {
                // This key is recognised by field name before any type test. It therefore never
                // reaches the GetEnumValue calls or the generic conversion further down.
                if (winAgentSetting.Name == "IntuneAutoEnrollDeviceLocations")
                {
                    // The stored text is a comma-separated list of integers, not JSON. For
                    // example, "3,7" becomes [3, 7]. An empty piece such as the one in "3,,7"
                    // makes int.Parse throw FormatException.
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue = json
                            .Split(',')
                            .Select(int.Parse)
                            .ToArray();
                        propertyInfo.SetValue(instance, oldValue);
                    }
                    else
                    {
                        // A null or empty stored value becomes an empty array rather than null,
                        // which the mode calculation after the loop reads as None.
                        propertyInfo.SetValue(instance, Array.Empty<int>());
                    }

                    // Each specialised branch assigns the setting and continues. As a result,
                    // ParentValue is never filled for these types and the closing assignment is
                    // skipped.
                    prop.SetValue(ui, instance);
                    continue;
                }

                // The connection string is parsed by IoTConnectionString.Parse and then mapped to
                // its UI shape by ToIoTConnectionStringUi.
                if (settingGenericType == typeof(IoTConnectionStringUi))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue = IoTConnectionString.Parse(json);
                        propertyInfo.SetValue(instance, ToIoTConnectionStringUi(oldValue));
                    }
                    else
                    {
                        // With nothing stored, both use-existing flags start as false.
                        propertyInfo.SetValue(instance, new IoTConnectionStringUi
                        {
                            UseExistingIotHub = false,
                            UseExistingStorage = false
                        });
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(WindowsUpdateSettingsUi))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        // The stored JSON is deserialized into the stored-side model and copied
                        // field by field into the UI model, with enum values converted by numeric
                        // cast.
                        var oldValue = JsonConvert.DeserializeObject<WindowsUpdateSettings>(json);

                        var value = new WindowsUpdateSettingsUi
                        {
                            ActiveHoursEnd = oldValue.ActiveHoursEnd,
                            ActiveHoursStart = oldValue.ActiveHoursStart,
                            AllowMUUpdateService = oldValue.AllowMUUpdateService,
                            AlwaysAutoRebootAtScheduledTime = oldValue.AlwaysAutoRebootAtScheduledTime,
                            AlwaysAutoRebootAtScheduledTimeMinutes = oldValue.AlwaysAutoRebootAtScheduledTimeMinutes,
                            AuOptions = oldValue.AuOptions is not null
                                ? (WindowsUpdateOptionsUi)oldValue.AuOptions
                                : null,
                            AutoRestartRequiredNotificationDismissal =
                                (AutoRestartRequiredNotificationDismissalEnumUi)oldValue
                                    .AutoRestartRequiredNotificationDismissal,
                            CheckOSVersion = oldValue.CheckOSVersion,
                            IncludeRecommendedUpdates = oldValue.IncludeRecommendedUpdates,
                            NoAutoRebootWithLoggedOnUsers = oldValue.NoAutoRebootWithLoggedOnUsers,
                            NoAutoUpdate = oldValue.NoAutoUpdate ? NoAutoUpdate.Disabled : NoAutoUpdate.Enabled,
                            ScheduledInstallDay = oldValue.ScheduledInstallDay is not null
                                ? (WindowsUpdateDayOfWeenUi)oldValue.ScheduledInstallDay
                                : null,
                            ScheduledInstallTime = oldValue.ScheduledInstallTime,
                            SetActiveHours = oldValue.SetActiveHours,
                            SetAutoRestartRequiredNotificationDismissal =
                                oldValue.SetAutoRestartRequiredNotificationDismissal,
                            UseUpdateClassPolicySource = false
                        };

                        // ClassPolicySource is a flags value. The per-class options are read only
                        // when the Enabled bit is set. For example, Enabled|Driver|Quality gives
                        // UseUpdateClassPolicySource true, Driver and Quality true, and Feature
                        // and Other false. Bits set without Enabled leave all of these false.
                        if (oldValue.ClassPolicySource is not null)
                        {
                            if ((oldValue.ClassPolicySource & WindowsUpdateClassPolicySource.Enabled) ==
                                WindowsUpdateClassPolicySource.Enabled)
                            {
                                value.UseUpdateClassPolicySource = true;
                                value.SetPolicyDrivenUpdateSourceForDriverUpdates =
                                    (oldValue.ClassPolicySource & WindowsUpdateClassPolicySource.Driver) ==
                                    WindowsUpdateClassPolicySource.Driver;
                                value.SetPolicyDrivenUpdateSourceForFeatureUpdates =
                                    (oldValue.ClassPolicySource & WindowsUpdateClassPolicySource.Feature) ==
                                    WindowsUpdateClassPolicySource.Feature;
                                value.SetPolicyDrivenUpdateSourceForOtherUpdates =
                                    (oldValue.ClassPolicySource & WindowsUpdateClassPolicySource.Other) ==
                                    WindowsUpdateClassPolicySource.Other;
                                value.SetPolicyDrivenUpdateSourceForQualityUpdates =
                                    (oldValue.ClassPolicySource & WindowsUpdateClassPolicySource.Quality) ==
                                    WindowsUpdateClassPolicySource.Quality;
                            }
                        }

                        propertyInfo.SetValue(instance, value);
                    }
                    else
                    {
                        // Defaults for an empty stored value are auto-install and reboot at the
                        // scheduled time every day, no automatic reboot while users are logged on,
                        // and closing the restart notification.
                        propertyInfo.SetValue(instance, new WindowsUpdateSettingsUi
                        {
                            AuOptions = WindowsUpdateOptionsUi.AutoInstallAndRebootAtScheduledTime,
                            ScheduledInstallDay = WindowsUpdateDayOfWeenUi.EveryDay,
                            NoAutoRebootWithLoggedOnUsers = true,
                            AutoRestartRequiredNotificationDismissal = AutoRestartRequiredNotificationDismissalEnumUi
                                .CloseTheNotification,
                            UseUpdateClassPolicySource = false
                        });
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(InternetZoneSettingsUi))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue =
                            JsonConvert.DeserializeObject<InternetZoneSettings>(json);

                        // Stored internet zone JSON is mapped to the UI model by
                        // SetInternetZoneSettings.
                        var value = SetInternetZoneSettings(oldValue);

                        propertyInfo.SetValue(instance, value);
                    }
                    else
                    {
                        // With nothing stored, one InternetZoneSettingsValueUi instance is
                        // assigned to all four zones. A change made through one zone's reference
                        // is therefore seen in the other three.
                        var defaultInternetZoneSettingsValueUi = new InternetZoneSettingsValueUi
                        {
                            Logon = InternetZoneSettingsLogonUi.AutomaticLogonWithCurrentUsernameAndPassword
                        };

                        propertyInfo.SetValue(instance, new InternetZoneSettingsUi
                        {
                            Intranet = defaultInternetZoneSettingsValueUi,
                            Internet = defaultInternetZoneSettingsValueUi,
                            Restricted = defaultInternetZoneSettingsValueUi,
                            Trusted = defaultInternetZoneSettingsValueUi
                        });
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(CleanupSettingsUi))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue = JsonConvert.DeserializeObject<CleanupSettings>(json);

                        // Stored cleanup JSON is mapped to the UI model by SetCleanupSettings.
                        var value = SetCleanupSettings(oldValue);

                        propertyInfo.SetValue(instance, value);
                    }
                    else
                    {
                        // The default schedule starts on the current UTC date and on day 1 of the
                        // month. DateTimeOffset.Date returns a DateTime of unspecified kind, so
                        // converting it back to DateTimeOffset applies the server's local offset
                        // to that midnight.
                        var oldValue = new CleanupSettingsUi
                        {
                            TaskSchedule = new TaskScheduleUi
                            {
                                StartTime = DateTimeOffset.UtcNow.Date,
                                DayOfMonth = 1
                            }
                        };

                        propertyInfo.SetValue(instance, oldValue);
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(WingetSettingsUi))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue = JsonConvert.DeserializeObject<WingetSettings>(json);

                        // Stored winget JSON is mapped to the UI model by SetWingetSettings.
                        var value = SetWingetSettings(oldValue);

                        propertyInfo.SetValue(instance, value);
                    }
                    else
                    {
                        // The default winget schedule is an auto-run custom schedule on Friday
                        // starting today's UTC date, with automatic reboot for logged-on users and
                        // a restart notification.
                        var newValue = new WingetSettingsUi
                        {
                            TaskSchedule = new TaskScheduleUi
                            {
                                AutoRun = true,
                                ScheduleType = TaskScheduleTypeUi.Custom,
                                DayOfWeek = DayOfWeek.Friday,
                                StartTime = DateTimeOffset.UtcNow.Date
                            },
                            AutoRebootWithLoggedUsers = true,
                            ShowRestartNotification = true
                        };

                        propertyInfo.SetValue(instance, newValue);
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(FirewallSettingsUi))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue = JsonConvert.DeserializeObject<FirewallSettings>(json);

                        // Stored firewall JSON is mapped to the UI model by SetFirewallSettings.
                        // An empty stored value yields a default-constructed FirewallSettingsUi.
                        var value = SetFirewallSettings(oldValue);

                        propertyInfo.SetValue(instance, value);
                    }
                    else
                    {
                        var newValue = new FirewallSettingsUi();

                        propertyInfo.SetValue(instance, newValue);
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(DiagnosticsSettingsUi))
                {
                    var json = current[settingKey].Value;

                    DiagnosticsSettingsUi value = null;
                    // Unlike the other branches, this one always calls the mapper and passes null
                    // when nothing is stored. Whatever SetDiagnosticsSettings returns becomes
                    // Value, and the earlier null assignment is overwritten.
                    value = SetDiagnosticsSettings(string.IsNullOrEmpty(json)
                        ? null
                        : JsonConvert.DeserializeObject<DiagnosticsSettings>(json));

                    propertyInfo.SetValue(instance, value);
                    prop.SetValue(ui, instance);

                    continue;
                }

                if (settingGenericType == typeof(DeviceDexEventSettingsUi))
                {
                    var json = current[settingKey].Value;

                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue = JsonConvert.DeserializeObject<DeviceDexEventSettings>(json);
                        // Stored DEX event JSON is mapped to the UI model by SetDexEventSettings.
                        // An empty stored value yields a default-constructed model.
                        var value = SetDexEventSettings(oldValue);
                        propertyInfo.SetValue(instance, value);
                    }
                    else
                    {
                        var newValue = new DeviceDexEventSettingsUi();
                        propertyInfo.SetValue(instance, newValue);
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(DeviceIntuneSettingsUi))
                {
                    var json = current[settingKey].Value;

                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue = JsonConvert.DeserializeObject<DeviceIntuneSettings>(json);
                        var value = SetIntuneSettings(oldValue);
                        propertyInfo.SetValue(instance, value);
                    }
                    else
                    {
                        // The empty Intune settings model gets three empty dictionaries, so
                        // readers see empty collections rather than null.
                        var newValue = new DeviceIntuneSettingsUi
                        {
                            SelectSettings = new Dictionary<string, int>(),
                            ToggleSettings = new Dictionary<string, bool>(),
                            TextSettings = new Dictionary<string, string>()
                        };
                        propertyInfo.SetValue(instance, newValue);
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(IntuneComplianceDeviceTemplateUi))
                {
                    var json = current[settingKey].Value;

                    if (!string.IsNullOrEmpty(json))
                    {
                        var oldValue = JsonConvert.DeserializeObject<IntuneComplianceDeviceTemplate>(json);
                        // Stored compliance JSON is mapped by SetIntuneCompliance. The default is
                        // an empty Windows template.
                        var value = SetIntuneCompliance(oldValue);
                        propertyInfo.SetValue(instance, value);
                    }
                    else
                    {
                        var newValue = new IntuneComplianceDeviceTemplateUi
                        {
                            Settings = Array
                                .Empty<IntuneComplianceProfileSettingUi>(),
                            Platform = IntuneSettingsPlatformTypeUi.Windows
                        };
                        propertyInfo.SetValue(instance, newValue);
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                if (settingGenericType == typeof(WindowsPatchManagementUi))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        // This JSON is deserialized straight into the UI type with no mapping
                        // step. The default sets SLAForNumberOfDays to 30.
                        var oldValue = JsonConvert.DeserializeObject<WindowsPatchManagementUi>(json);
                        propertyInfo.SetValue(instance, oldValue);
                    }
                    else
                    {
                        propertyInfo.SetValue(instance, new WindowsPatchManagementUi
                        {
                            SLAForNumberOfDays = 30
                        });
                    }

                    prop.SetValue(ui, instance);

                    continue;
                }

                if (settingGenericType == typeof(TrustedSiteUi[]))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        // A stored JSON literal null deserializes to null, and that null becomes
                        // Value, because only non-null arrays are marked below.
                        var oldValue = JsonConvert.DeserializeObject<TrustedSiteUi[]>(json);
                        if (oldValue is not null)
                        {
                            // A policy with no ItemId that is not top-level has every trusted site
                            // flagged IsInherited. Any other policy keeps the flags from the
                            // stored JSON.
                            if (current.ItemId is null && !isTopLevelPolicy)
                            {
                                foreach (var trustedSiteUi in oldValue)
                                {
                                    trustedSiteUi.IsInherited = true;
                                }
                            }
                        }

                        propertyInfo.SetValue(instance, oldValue);
                    }
                    else
                    {
                        propertyInfo.SetValue(instance, Array.Empty<TrustedSiteUi>());
                    }

                    prop.SetValue(ui, instance);

                    continue;
                }

                if (settingGenericType == typeof(CloudUpdateSettingsUi))
                {
                    var json = current[settingKey].Value;
                    if (!string.IsNullOrEmpty(json))
                    {
                        // Like patch management, this JSON maps directly onto the UI type, and an
                        // empty stored value yields a default-constructed instance.
                        var oldValue = JsonConvert.DeserializeObject<CloudUpdateSettingsUi>(json);
                        propertyInfo.SetValue(instance, oldValue);
                    }
                    else
                    {
                        propertyInfo.SetValue(instance, new CloudUpdateSettingsUi());
                    }

                    prop.SetValue(ui, instance);
                    continue;
                }

                // Each GetEnumValue call receives everything it needs to fill and assign the
                // setting. A true result means the setting was handled and the loop moves to the
                // next key. A false result tries the next enum type and finally falls through to
                // the generic conversion.
                if (GetEnumValue<ScreenSaverUi>(settingGenericType, current, settingKey, propertyInfo, instance, prop, ui))
                {
                    continue;
                }

                if (GetEnumValue<DeviceOwnerTypeEnumUi>(settingGenericType, current, settingKey, propertyInfo, instance, prop, ui))
                {
                    continue;
                }

                if (GetEnumValue<IntuneAutoEnrollDeviceLocations>(settingGenericType, current, settingKey, propertyInfo, instance, prop, ui))
                {
                    continue;
                }

                if (GetEnumValue<CloudUpdateModeEnumUi>(settingGenericType, current, settingKey, propertyInfo, instance, prop, ui))
                {
                    continue;
                }

                // Generic path for all remaining types. Convert.ChangeType handles IConvertible
                // targets, for example "true" to bool or "42" to int. When it throws, as it does
                // for Nullable<int>, arrays or classes, JSON deserialization is tried instead,
                // which turns "42" into an int? of 42. An empty stored value leaves Value at the
                // default of T.
                var data = current[settingKey].Value;
                if (!string.IsNullOrEmpty(data))
                {
                    try
                    {
                        propertyInfo.SetValue(instance, Convert.ChangeType(data, settingGenericType));
                    }
                    catch
                    {
                        propertyInfo.SetValue(instance, JsonConvert.DeserializeObject(data, settingGenericType));
                    }
                }
            }

            if (parentPropertyInfo is not null)
            {
                // With no parent, data is null and ParentValue keeps its default. Otherwise the
                // parent's stored text goes through the same two-step conversion as Value.
                var data = parent?[settingKey].Value;

                if (!string.IsNullOrEmpty(data))
                {
                    try
                    {
                        parentPropertyInfo.SetValue(instance, Convert.ChangeType(data, settingGenericType));
                    }
                    catch
                    {
                        parentPropertyInfo.SetValue(instance, JsonConvert.DeserializeObject(data, settingGenericType));
                    }
                }
            }

            // This is reached only by keys that no specialised branch handled, and it attaches the
            // finished setting to its matching property.
            prop.SetValue(ui, instance);
        }

        // The auto-enroll mode is derived from the parsed list. -1 in the first position means
        // All, any other non-empty list means Selected, and an empty or null list means None. For
        // example, [-1, 5] gives All, [4] gives Selected and [] gives None. This requires the loop
        // to have assigned the IntuneAutoEnrollDeviceLocations setting.
        ui.IntuneAutoEnrollDeviceLocationsSelected =
            ui.IntuneAutoEnrollDeviceLocations.Value?.FirstOrDefault() == -1
                ? IntuneAutoEnrollDeviceLocations.All
                : ui.IntuneAutoEnrollDeviceLocations.Value?.Any() == true
                    ? IntuneAutoEnrollDeviceLocations.Selected
                    : IntuneAutoEnrollDeviceLocations.None;

        // IsSecretStored receives each secret's UI setting before the same object is passed to
        // BlankSecret, so every flag is computed from the values loaded by the loop.
        ui.UseExistingMicrosoftDefenderDeployKey = IsSecretStored(current, WinAgentSettingsKey.MicrosoftDefenderDeployKey, ui.MicrosoftDefenderDeployKey);
        ui.UseExistingPhishAlertOutlookPluginLicenseKey = IsSecretStored(current, WinAgentSettingsKey.PhishAlertOutlookPluginLicenseKey, ui.PhishAlertOutlookPluginLicenseKey);
        ui.UseExistingScreenConnectPassword = IsSecretStored(current, WinAgentSettingsKey.ScreenConnectPassword, ui.ScreenConnectPassword);
        ui.UseExistingWarrantyInfoHpApiKey = IsSecretStored(current, WinAgentSettingsKey.WarrantyInfoHpApiKey, ui.WarrantyInfoHpApiKey);
        ui.UseExistingWarrantyInfoHpApiSecret = IsSecretStored(current, WinAgentSettingsKey.WarrantyInfoHpApiSecret, ui.WarrantyInfoHpApiSecret);

        BlankSecret(ui.MicrosoftDefenderDeployKey);
        BlankSecret(ui.PhishAlertOutlookPluginLicenseKey);
        BlankSecret(ui.ScreenConnectPassword);
        BlankSecret(ui.WarrantyInfoHpApiKey);
        BlankSecret(ui.WarrantyInfoHpApiSecret);

        // The geolocation key follows the same pattern: its flag is computed first, then the
        // setting is passed to BlankSecret.
        ui.UseExistingGeolocationApiKey = IsSecretStored(current, WinAgentSettingsKey.GeolocationApiKey, ui.GeolocationApiKey);
        BlankSecret(ui.GeolocationApiKey);

        // This runs last, so it receives the fully populated model together with the top-level
        // flag and the parent.
        SetTopLevelDefaultWinAgentSettings(ui, isTopLevelPolicy, parent);

        return ui;
    }
}
