/*
 * Converts device settings between the stored agent and enterprise types and the web portal's UI
 * models, in both directions, for a partial DevicesService. The Set* methods turn stored values
 * into UI models for display, and the Get* methods turn edited UI models back into stored values.
 * When a side is null, each method supplies a default, so callers never receive null, except
 * GetDexEventSettings. GetAzureIoTHubSettings merges the edited IoT Hub model with the currently
 * saved connection string so that stored secrets are not overwritten unless a new value is
 * written. GetTask builds the schedule for a daily Azure devices group sync task for one
 * organization.
 */
using System.Diagnostics.CodeAnalysis;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Server.Mapper;
using Microsoft.AspNetCore.SignalR;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization
{
    public partial class DevicesService
        : IScopedService
    {
        /// <summary>
        /// Builds a daily schedule for the Azure devices group sync task. The run window covers the
        /// whole day, the interval is 24 * 60 * 60 = 86400 seconds, the first run is one minute
        /// from now, and each run may last up to 3600 seconds. The organization id is used in the
        /// schedule name and is also passed as a task parameter.
        /// </summary>
        private static ScheduleInfo GetTask(string organizationId, int packageId)
        {
            return new ScheduleInfo()
            {
                PackageId = packageId,
                TaskId = ScheduleTaskParamters.AzureDevicesGroupSyncTask.ScheduleTaskId,
                ScheduleName = organizationId + " Azure devices groups sync",
                ScheduleType = ScheduleType.Daily,
                FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
                ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
                Interval = 24 * 60 * 60,
                StartTime = DateTimeOffset.Now.AddMinutes(1).DateTime,
                NextRun = DateTimeOffset.Now.AddMinutes(1).DateTime,
                MaxExecutionTime = 3600,
                Priority = SchedulePriority.High,
                Enabled = true,
                MonthDay = DateTimeOffset.UtcNow.Day,
                WeekDays = ScheduleWeekDays.Sunday,
                HistoriesNumber = 0,
                Parameters = new[]
                {
                    new ScheduleTaskParameterInfo()
                    {
                        // Every parameter repeats the task id of the schedule it belongs to, so
                        // that it is tied to the sync task.
                        TaskId = ScheduleTaskParamters.AzureDevicesGroupSyncTask.ScheduleTaskId,
                        DataType = ScheduleTaskParameterType.String,
                        ParameterId = ScheduleTaskParamters.AzureDevicesGroupSyncTask.OrganizationId,
                        ParameterValue = organizationId
                    },
                    new ScheduleTaskParameterInfo()
                    {
                        TaskId = ScheduleTaskParamters.AzureDevicesGroupSyncTask.ScheduleTaskId,
                        DataType = ScheduleTaskParameterType.String,
                        ParameterId = ScheduleTaskParamters.AzureDevicesGroupSyncTask.DeviceTemplateId,
                        ParameterValue = string.Empty
                    }
                }
            };
        }

        internal static IoTConnectionString GetAzureIoTHubSettings(WinAgentSettingsUi model, WinAgentSettings current)
        {
            // Reads the saved IoT Hub connection string from the current agent settings. If Parse
            // returns null, an empty IoTConnectionString is used instead, so the checks below for
            // stored secrets come out false.
            var existing = IoTConnectionString.Parse(current[WinAgentSettingsKey.AzureIoTHub].StringValue) ?? new IoTConnectionString();
            // typed may be null. In that case each UseExisting flag below falls back to true, and
            // every text field of the result becomes null.
            var typed = model.AzureIoTHub.Value;
            // A secret counts as stored when it was already flagged as kept or when the saved
            // value is non-empty. Example: the saved IotHub is non-empty and ShouldWriteSecret
            // returns false, so iotHub is null and keepIotHub is true.
            var iotHub = KeepOrReplaceSecret(typed?.UseExistingIotHub ?? true, existing.UseExistingIotHub || !string.IsNullOrEmpty(existing.IotHub), typed?.IotHub, out var keepIotHub);
            // The storage secret goes through the same keep-or-replace decision as the IoT Hub
            // secret, independently of it.
            var storage = KeepOrReplaceSecret(typed?.UseExistingStorage ?? true, existing.UseExistingStorage || !string.IsNullOrEmpty(existing.Storage), typed?.Storage, out var keepStorage);
            // PartitionCount is always taken from the saved settings, because the UI model
            // provides no value for it. TelemetryBatchSize falls back to 0 when there is no typed
            // model.
            return new IoTConnectionString()
            {
                IotHub = iotHub,
                UseExistingIotHub = keepIotHub,
                Storage = storage,
                UseExistingStorage = keepStorage,
                StorageContainer = typed?.StorageContainer,
                DexEventsContainer = typed?.DexEventsContainer,
                DiagnosticBundlesContainer = typed?.DiagnosticBundlesContainer,
                TelemetryBatchSize = typed?.TelemetryBatchSize ?? 0,
                PartitionCount = existing.PartitionCount
            };
        }

        /// <summary>
        /// Both outputs come from the same ShouldWriteSecret result. When it is true, the typed
        /// value is returned (or an empty string if nothing was typed) and keep is false. When it
        /// is false, null is returned and keep is true only if a value is stored.
        /// </summary>
        private static string? KeepOrReplaceSecret(bool useExisting, bool isStored, string? typed, out bool keep)
        {
            keep = isStored && !ShouldWriteSecret(useExisting, isStored, typed);
            return ShouldWriteSecret(useExisting, isStored, typed) ? (typed ?? string.Empty) : null;
        }

        /// <summary>
        /// Maps each of the four zones separately. A null model, a null Logon, or the UI-only
        /// Default value all produce a null Logon, which means no override for that zone.
        /// </summary>
        private static InternetZoneSettings GetInternetZoneSettings(InternetZoneSettingsUi? model)
        {
            // The zone objects are filled through nested object initializers, so
            // InternetZoneSettings must already create the Intranet, Trusted, Internet and
            // Restricted instances itself.
            var settings = new InternetZoneSettings
            {
                Intranet =
                {
                    Logon = model?.Intranet.Logon is not null and not InternetZoneSettingsLogonUi.Default
                        ? (InternetZoneSettingsLogon?)model.Intranet.Logon!.Value
                        : null
                },
                Trusted =
                {
                    Logon = model?.Trusted.Logon is not null and not InternetZoneSettingsLogonUi.Default
                        ? (InternetZoneSettingsLogon?)model.Trusted.Logon!.Value
                        : null
                },
                Internet =
                {
                    Logon = model?.Internet.Logon is not null and not InternetZoneSettingsLogonUi.Default
                        ? (InternetZoneSettingsLogon?)model.Internet.Logon!.Value
                        : null
                },
                Restricted =
                {
                    Logon = model?.Restricted.Logon is not null and not InternetZoneSettingsLogonUi.Default
                        ? (InternetZoneSettingsLogon?)model.Restricted.Logon!.Value
                        : null
                }
            };

            return settings;
        }

        /// <summary>
        /// A null model produces a UI model whose only set value is a schedule starting at today's
        /// UTC date. A mapped model that has no schedule gets one starting today with DayOfMonth 1.
        /// </summary>
        private CleanupSettingsUi SetCleanupSettings(CleanupSettings? model)
        {
            if (model is null)
            {
                return new CleanupSettingsUi
                {
                    TaskSchedule = new TaskScheduleUi
                    {
                        StartTime = DateTimeOffset.UtcNow.Date
                    }
                };
            }

            var result = model.ToCleanupSettingsUi();
            if (result.TaskSchedule is null)
            {
                result.TaskSchedule = new TaskScheduleUi
                {
                    StartTime = DateTimeOffset.UtcNow.Date,
                    DayOfMonth = 1
                };
            }

            return result;
        }

        /// <summary>
        /// A null model produces empty select, text and toggle dictionaries, so the UI receives
        /// empty collections rather than nulls.
        /// </summary>
        private DeviceIntuneSettingsUi SetIntuneSettings(DeviceIntuneSettings? model)
        {
            if (model is null)
            {
                return new DeviceIntuneSettingsUi
                {
                    SelectSettings = new Dictionary<string, int>(),
                    TextSettings = new Dictionary<string, string>(),
                    ToggleSettings = new Dictionary<string, bool>()
                };
            }

            return model.ToDeviceIntuneSettingsUi();
        }

        /// <summary>
        /// A missing compliance template becomes an empty Windows template.
        /// </summary>
        private IntuneComplianceDeviceTemplateUi SetIntuneCompliance(IntuneComplianceDeviceTemplate? model)
        {
            if (model is null)
            {
                return new IntuneComplianceDeviceTemplateUi
                {
                    Settings = [],
                    Platform = IntuneSettingsPlatformTypeUi.Windows
                };
            }

            return model.ToIntuneComplianceDeviceTemplateUi();
        }

        /// <summary>
        /// A missing firewall model becomes a default-constructed FirewallSettingsUi.
        /// </summary>
        private FirewallSettingsUi SetFirewallSettings(FirewallSettings? model)
        {
            if (model is not null)
            {
                return model.ToFirewallSettingsUi();
            }

            var result = new FirewallSettingsUi();
            return result;
        }

        /// <summary>
        /// DiagnosticsSettings.Default is mapped through the same converter as a real model, so the
        /// UI defaults come from that one source.
        /// </summary>
        private DiagnosticsSettingsUi SetDiagnosticsSettings(DiagnosticsSettings? model)
        {
            return (model ?? DiagnosticsSettings.Default).ToDiagnosticsSettingsUi();
        }

        /// <summary>
        /// Falls back to the same DiagnosticsSettings.Default that SetDiagnosticsSettings uses when
        /// nothing is stored.
        /// </summary>
        private DiagnosticsSettings GetDiagnosticsSettings(DiagnosticsSettingsUi? model)
        {
            if (model is not null)
            {
                return model.ToDiagnosticsSettings();
            }

            return DiagnosticsSettings.Default;
        }

        /// <summary>
        /// The default for a missing model is a weekly Friday run that starts today in UTC and runs
        /// automatically. It also enables automatic reboot while users are logged on and shows a
        /// restart notification.
        /// </summary>
        private WingetSettingsUi SetWingetSettings(WingetSettings? model)
        {
            if (model is null)
            {
                return new WingetSettingsUi
                {
                    TaskSchedule = new TaskScheduleUi
                    {
                        ScheduleType = TaskScheduleTypeUi.Weekly,
                        DayOfWeek = DayOfWeek.Friday,
                        StartTime = DateTimeOffset.UtcNow.Date,
                        AutoRun = true,
                        DayOfMonth = 1
                    },
                    AutoRebootWithLoggedUsers = true,
                    ShowRestartNotification = true
                };
            }

            // A stored model without a schedule gets the same weekly Friday schedule as the null
            // case, but its other mapped values are kept.
            var result = model.ToWingetSettingsUi();
            if (result.TaskSchedule is null)
            {
                result.TaskSchedule = new TaskScheduleUi
                {
                    ScheduleType = TaskScheduleTypeUi.Weekly,
                    DayOfWeek = DayOfWeek.Friday,
                    StartTime = DateTimeOffset.UtcNow.Date,
                    AutoRun = true,
                    DayOfMonth = 1
                };
            }

            return result;
        }

        /// <summary>
        /// This is the reverse of GetInternetZoneSettings. A null model or a null Logon becomes
        /// Default, so a null saved by GetInternetZoneSettings shows up again as Default.
        /// </summary>
        private static InternetZoneSettingsUi SetInternetZoneSettings(InternetZoneSettings? model)
        {
            var settings = new InternetZoneSettingsUi
            {
                Intranet =
                {
                    Logon = model?.Intranet.Logon is not null
                        ? (InternetZoneSettingsLogonUi?)model.Intranet.Logon!.Value
                        : InternetZoneSettingsLogonUi.Default
                },
                Trusted =
                {
                    Logon = model?.Trusted.Logon is not null
                        ? (InternetZoneSettingsLogonUi?)model.Trusted.Logon!.Value
                        : InternetZoneSettingsLogonUi.Default
                },
                Internet =
                {
                    Logon = model?.Internet.Logon is not null
                        ? (InternetZoneSettingsLogonUi?)model.Internet.Logon!.Value
                        : InternetZoneSettingsLogonUi.Default
                },
                Restricted =
                {
                    Logon = model?.Restricted.Logon is not null
                        ? (InternetZoneSettingsLogonUi?)model.Restricted.Logon!.Value
                        : InternetZoneSettingsLogonUi.Default
                }
            };
            return settings;
        }

        /// <summary>
        /// A missing UI model is saved as cleanup settings with a default-constructed schedule.
        /// </summary>
        private CleanupSettings GetCleanupSettings(CleanupSettingsUi? cleanupSettings)
        {
            if (cleanupSettings is null)
            {
                return new CleanupSettings()
                {
                    TaskSchedule = new TaskSchedule()
                };
            }

            return cleanupSettings.ToCleanupSettings();
        }

        /// <summary>
        /// Without UI input, the stored Intune settings hold empty dictionaries rather than nulls.
        /// </summary>
        private DeviceIntuneSettings GetIntuneSettings(DeviceIntuneSettingsUi? settings)
        {
            if (settings is not null)
            {
                return settings.ToDeviceIntuneSettings();
            }

            return new DeviceIntuneSettings
            {
                SelectSettings = new Dictionary<string, int>(),
                TextSettings = new Dictionary<string, string>(),
                ToggleSettings = new Dictionary<string, bool>()
            };
        }

        /// <summary>
        /// Without UI input, the stored compliance template is a Windows template with no settings.
        /// </summary>
        private IntuneComplianceDeviceTemplate GetIntuneCompliance(IntuneComplianceDeviceTemplateUi? settings)
        {
            if (settings is not null)
            {
                return settings.ToIntuneComplianceDeviceTemplate();
            }

            return new IntuneComplianceDeviceTemplate()
            {
                Settings = Array.Empty<IntuneComplianceProfileSettingItem>(),
                Platform = IntuneComplianceProfilePlatform.Windows
            };
        }

        /// <summary>
        /// The fallback schedule is weekly on Friday with AutoRun. Unlike SetWingetSettings, it
        /// sets no StartTime, DayOfMonth or reboot options.
        /// </summary>
        private WingetSettings GetWingetSettings(WingetSettingsUi? wingetSettings)
        {
            if (wingetSettings is null)
            {
                return new WingetSettings
                {
                    TaskSchedule = new TaskSchedule
                    {
                        ScheduleType = TaskScheduleType.Weekly,
                        DayOfWeek = DayOfWeek.Friday,
                        AutoRun = true
                    }
                };
            }

            return wingetSettings.ToWingetSettings();
        }

        /// <summary>
        /// A missing firewall UI model is stored as a default-constructed FirewallSettings.
        /// </summary>
        private FirewallSettings GetFirewallSettings(FirewallSettingsUi? firewallSettings)
        {
            if (firewallSettings is not null)
            {
                return firewallSettings.ToFirewallSettings();
            }

            var result = new FirewallSettings();
            return result;
        }

        /// <summary>
        /// Returns null when the UI model or its rule list is missing. An empty rule list still
        /// produces settings with an empty Rules array.
        /// </summary>
        private static DeviceDexEventSettings? GetDexEventSettings(DeviceDexEventSettingsUi? settings)
        {
            if (settings?.Rules is null) return null;
            return new DeviceDexEventSettings
            {
                Rules = settings.Rules.Select(r => r.ToDto()).ToArray()
            };
        }

        /// <summary>
        /// Null settings, null rules and an empty rule array all produce a new, default
        /// DeviceDexEventSettingsUi. Otherwise each rule is converted and the results are collected
        /// into a list.
        /// </summary>
        private static DeviceDexEventSettingsUi SetDexEventSettings(DeviceDexEventSettings? settings)
        {
            if (settings?.Rules is null || settings.Rules.Length == 0)
            {
                return new DeviceDexEventSettingsUi();
            }
            return new DeviceDexEventSettingsUi
            {
                Rules = settings.Rules.Select(r => r.ToUi()).ToList()
            };
        }
    }
}
