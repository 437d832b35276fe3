/*
 * Computes a device's low-disk status, builds the option lists for the device table filters, saves
 * Windows agent settings together with Intune and administrator password compliance data, and
 * reads the agent policy report schedule. All remote reads and writes go through the proxies on
 * _proxyProvider. Saving loads the stored settings or starts new ones and overlays the UI model.
 * It serializes the Intune settings into a string and creates a package when id is 0. It then
 * updates the administrator account and finally writes the agent settings and compliance template
 * together, returning the result of that last call.
 */
using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Base;

using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public partial class DevicesService : IScopedService
{
    /// <summary>
    /// Returns Unknown when no free-space figure is available, otherwise compares the lowest free
    /// space with the device's LowSpaceAlert; e.g. free 5 against alert 10 gives Low, while free 10
    /// against alert 10 gives Normal because the test is strictly less-than.
    /// </summary>
    public async Task<DeviceSpaceStatusUi> GetDeviceSpaceStatus(
        WindowsAgent.Base.AgentInfo? agentInfo,
        WindowsAgent.DeviceInfo device
    )
    {
        // A null agentInfo or a missing reading leaves freeSpace null, so the settings lookup
        // below is skipped entirely.
        var freeSpace = agentInfo?.GetLowestDiskFreeSpace(device.DeviceSettings?.ExcludedLowSpaceDrives);

        if (freeSpace == null)
        {
            return DeviceSpaceStatusUi.Unknown;
        }

        var settings = await GetDeviceSettings(device.ItemID, device.SettingId, device.DeviceType);

        var alert = settings.LowSpaceAlert;

        return freeSpace < alert ? DeviceSpaceStatusUi.Low : DeviceSpaceStatusUi.Normal;
    }

    public async Task<DeviceFiltersModel> GetFilters(DeviceTablePagedFilter filter)
    {
        // Both proxy calls are started before any await so they run concurrently.
        var statusTask = _proxyProvider.DevicesProxy.GetDeviceStatusesAsync(
            filter.ItemId,
            filter.SettingId,
            filter.DeviceType
        );
        var propertiesTask = _proxyProvider.DevicesProxy.GetDevicePropertiesFiltersAsync(
            filter.ItemId,
            filter.SettingId,
            filter.DeviceType
        );

        await Task.WhenAll(statusTask, propertiesTask);

        // The tasks have already completed after WhenAll, so these awaits only unwrap their
        // results.
        var statusResult = await statusTask;
        var propertiesResult = await propertiesTask;
        // These lookups run one after another, after the concurrent pair has finished.
        var configurations = await GetConfigurations(filter.ItemId);
        var osVersions = await GetOsVersionFilter(filter.ItemId, filter.SettingId, filter.DeviceType);
        // Statuses are keyed by their display name, so two statuses sharing a name would make
        // ToDictionary throw; a null status result becomes an empty dictionary.
        var result = new DeviceFiltersModel
        {
            Statuses =
                statusResult?.ToDictionary(
                    statusFilter => statusFilter.Key.StatusName(),
                    statusFilter => statusFilter.Value
                ) ?? [],
            Configurations = configurations ?? [],
            Domains = propertiesResult.GetProperty(DevicePropertyFilter.Domain),
            OsVersions = osVersions,
            PolicyComplianceStates = propertiesResult.GetProperty(DevicePropertyFilter.PolicyComplianceState),
            ExtensionsStatuses = propertiesResult.GetProperty(DevicePropertyFilter.ExtensionsStatus),
            ReportingErrorsExists = propertiesResult.GetProperty(DevicePropertyFilter.ReportingErrorsExists),
            LegacyAgentVersions =  GetLegacyMetaDataFilter("AgentVersion", filter.ItemId)
        };

        return result;
    }

    public async Task<int> SaveWinAgentSettings(DeviceSettings.WinAgentSettingsUi model, int? itemId = default, int id = 0, int copyFromId = 0, int packageId = 0)
    {
        var settings =
            await _proxyProvider.DevicesProxy.GetWinAgentSettingsAsync(id) ?? new WinAgentSettings();

        // Stored settings, or a fresh object when none exist for id, are overwritten field by
        // field from the model.
        settings.Mode = (int)model.DiscoveryMode;
        settings.ItemId = model.ItemId;
        settings.ComputerNameFormat = model.ComputerNameFormat;
        // Locations are joined with ", " while tags below use "," without a space; a null list
        // becomes an empty string.
        settings.LocationsList = string.Join(", ", model.LocationsList ?? []);

        // First-time settings take the model version as the latest package version and get their
        // recovery token and cloud update mode; existing settings only get their package version
        // changed.
        if (settings.Id == 0)
        {
            settings.MaintenanceMode = false;
            settings.AgentPackageLatestVersion = model.AgentVersion;
            settings.CloudUpdateMode = model.CloudUpdateMode?.ToString();
            settings.RecoveryToken = model.RecoveryToken;
        }
        else
        {
            settings.AgentPackageVersion = model.AgentVersion;
        }

        settings.AgentSettingsClone = copyFromId;
        settings.WindowsPasswordPolicyEnabled = model.WindowsPasswordPolicyEnabled;
        settings.WindowsPasswordPolicyScoreRequired = model.PasswordComplexityScore;
        settings.AutoTags = string.Join(",", model.AutoTags ?? []);
        settings.CustomTags = string.Join(",", model.CustomTags ?? []);

        // An item id of 0 is sent as null.
        var intuneInfo = await _proxyProvider.EnterpriseServerProxy.GetIntuneInfoAsync(CheckInteruneId(model.ItemId));
        // The property pattern fails on a null result, so licensing needs both an Intune record
        // and a non-zero quota, which then also decides the QuotaAllocatedValue stored below.
        settings.IntuneLicensed = intuneInfo is { QuotaAllocatedValue: not 0 };

        var intuneSettings = new DeviceIntuneSettings
        {
            ReportingEnabled = model.ReportingEnabled,
            RemediationEnabled = model.RemediationEnabled,
            RemediationScheduleId = model.RemediationScheduleId,
            LaunchTaskRemediation = model.LaunchTaskRemediation,
            RemediationScheduleDisabled = model.RemediationScheduleDisabled,
            CompliantReport = model.CompliantReport,
            NonCompliantReport = model.NonCompliantReport,
            ErrorReport = model.ErrorReport,
            DevicesToNotify = model.DevicesToNotify
                .Where(x => !x.IsReadOnly)
                .Select(x => new DeviceIntuneSettings.DeviceEmail { Email = x.Name }).ToArray(),
            RemediationSkipOsVersion = model.RemediationSkipOsVersion,
            ComplianceSettings =  model.Compliance?.Select(x => new DeviceIntuneSettings.Issue
            {
                IssueName = x.IssueName,
                IssueId = x.IssueId,
                ComplianceEnabled = x.ComplianceEnabled,
                RemediationEnabled = x.RemediationEnabled,
                ComplianceComments = x.ComplianceComments,
                ComplianceLink = x.ComplianceLink,
                RemediationComments = x.RemediationComments,
                RemediationLink = x.RemediationLink,
                RemediationRestartTimeout = x.RemediationRestartTimeout
            }).ToArray(),
            QuotaAllocatedValue = settings.IntuneLicensed ? intuneInfo?.QuotaAllocatedValue : 0
        };

        // Intune settings are stored on the agent settings as one serialized string, not as
        // separate fields.
        settings.IntuneSettings = Serializer.Serialize(intuneSettings);

        // Only RequireAutomaticUpdates is changed on the stored or newly created template; every
        // other template field keeps its stored value.
        var compliance =
            await _proxyProvider.DevicesProxy.GetIntuneComplianceDeviceTemplateAsync(model.ItemId, model.SettingId)
            ?? new IntuneComplianceDeviceTemplate();

        compliance.RequireAutomaticUpdates = model.RequireAutomaticUpdates;

        // This branch tests the id argument, whereas the earlier one tested settings.Id. When id
        // is 0, a new package is added and its returned id becomes the settings' PackageId.
        if (id == 0)
        {
            var packageInfo = new SystemPackageInfo
            {
                PackageName = "My Default Workstations Package",
                PackageComments = "This is default workstation package",
                StatusId = (int)PackageStatus.Active,
                IsSystem = false,
                ParentPackageId = model.ItemId
            };

            packageId = await _proxyProvider.PackagesProxy.AddPackageAsync(packageInfo);

            settings.PackageId = packageId;
        }
        else
        {
            settings.PackageId = model.PackageId;
        }

        settings.WmiAccessControlGroupId = model.WmiAccessControlGroupId;
        settings.WmiNamespace = model.WmiNamespace;

        // Administrator password compliance is stored as a serialized settings object with one
        // fixed issue, IssueId 1, whose remediation is always off.
        var adminAccount = await _proxyProvider.DevicesProxy.GetAdministratorAccountSettingsAsync(model.ItemId);
        var adminAccountComplianceSettings = new DeviceIntuneSettings
        {
            PasswordComplianceApplyTo = model.PasswordComplianceApplyTo,
            ComplianceComments = model.PasswordComplianceComments,
            ComplianceLink = model.PasswordComplianceLink,
            ComplianceSettings =
            [
                new DeviceIntuneSettings.Issue
                {
                    IssueName = "Password score",
                    IssueId = 1,
                    ComplianceEnabled = model.PasswordComplianceEnabled,
                    RemediationEnabled = false,
                },
            ],
        };
        adminAccount.PasswordComplianceSettings = Serializer.Serialize(adminAccountComplianceSettings);
        adminAccount.PasswordTestFrequency = model.DailyPasswordTestFrequency;
        // The administrator account is written before the agent settings, so it stays saved even
        // if the following update fails.
        await _proxyProvider.DevicesProxy.UpdateAdministratorAccountSettingsAsync(adminAccount);
        return await _proxyProvider.DevicesProxy.UpdateWinAgentSettingsAsync(
            settings,
            compliance
        );
    }

    /// <summary>
    /// Maps both null and 0 to null and passes any other value through; e.g. 0 gives null and 42
    /// gives 42.
    /// </summary>
    private static int? CheckInteruneId(int? itemId)
    {
        return itemId switch
        {
            null => null,
            0 => null,
            _ => itemId
        };
    }

    public async Task<WindowsAgentPolicyReport> GetWindowsAgentPolicyReportSchedule(int packageId)
    {
        // Picks the first schedule whose SCHEDULED parameter equals bool.TrueString ("True");
        // schedules without that parameter are skipped.
        var schedule = (await _proxyProvider.Scheduler.GetSchedulesByTaskAsync(packageId, "SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT"))
            .FirstOrDefault(t => GetTaskParameterByName(t, "SCHEDULED")?.ParameterValue == bool.TrueString);

        if (schedule == null)
        {
            // With no active schedule a default report is returned: first day of the month,
            // Monday, the current time and an empty organization id.
            return new WindowsAgentPolicyReport
            {
                MonthDay = 1,
                StartTime = DateTimeOffset.Now,
                WeekDay = ScheduleWeekDaysUi.Monday,
                OrganizationId = string.Empty
            };
        }

        var model = new WindowsAgentPolicyReport()
        {
            ScheduleId = schedule.ScheduleId,
            StartTime = schedule.StartTime,
            ScheduleType = Enum.Parse<ScheduleTypeUi>(schedule.ScheduleTypeId),
            WeekDay = schedule.WeekDays,
            MonthDay = schedule.MonthDay,
            Email = GetTaskParameterByName(schedule, "EMAIL_ADDRESS_TO_NOTIFY")?.ParameterValue ?? string.Empty,
            OrganizationId = GetTaskParameterByName(schedule, "ORGANIZATION_ID")?.ParameterValue,
            EnableSchedule = true,
            NotificationGroupIds = await _proxyProvider.Scheduler.GetScheduleNotificationGroupsAsync(schedule.ScheduleId)
        };

        return model;
    }
}
