using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

/// <summary>
/// The members of the service that DevicesService.DeviceStatus/.DeviceLocations and DevicesController call and that only the parts of another
/// version (DevicesService.DeviceDetails/.AgentSettingsSave, out of the build) hold: the same bodies, on this version's proxies. GetDevice and
/// GetFilterList, which DevicesController calls in this version's form (.DeviceDetails GetDeviceAsync and .AgentSettingsSave GetFilters are of
/// the other), are built from this version's parts: the device row's checks (DevicesService.DeviceRows) and the grid's
/// status and property filters of the es client.
/// </summary>
public partial class DevicesService : IScopedService
{
    /// <summary>
    /// The Microsoft/Intune Graph objects a profile owns; a copy of a profile starts without them.
    /// </summary>
    private static readonly WinAgentSettingsKey[] ProfileOwnedGraphObjectKeys =
    {
        WinAgentSettingsKey.AzureDevicesGroupId,
        WinAgentSettingsKey.AutopatchDevicesGroupId,
        WinAgentSettingsKey.WufbDevicesGroupId,
        WinAgentSettingsKey.AzureWindowsAutopilotProfileObjectId,
        WinAgentSettingsKey.AzureEspProfileObjectId,
        WinAgentSettingsKey.AzureWindowsUpdateRingObjectId
    };

    /// <summary>
    /// True when some option has dependents and the options do not all share one DependedOnBy sequence.
    /// </summary>
    private bool ShouldCompareDepended(IntuneOptionUi[] options)
    {
        if (options.All(d => d.DependedOnBy == null || !d.DependedOnBy.Any())) return false;

        var referenceOption = options.First();
        foreach (var option in options.Skip(1))
        {
            if (option.DependedOnBy != null && referenceOption.DependedOnBy != null
                && option.DependedOnBy.SequenceEqual(referenceOption.DependedOnBy)) continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// The option a template value names: by id, display name or value (case-insensitive), else by index, else a
    /// boolean as "1"/"0", else the first option.
    /// </summary>
    private IntuneOptionUi GetSelectedOption(IntuneOptionUi[] options, string value)
    {
        var selectedOption = options.FirstOrDefault(o =>
            string.Equals(o.ItemId, value, StringComparison.CurrentCultureIgnoreCase) ||
            string.Equals(o.DisplayName, value, StringComparison.CurrentCultureIgnoreCase) ||
            o.OptionValue != null && string.Equals(o.OptionValue.Value, value, StringComparison.CurrentCultureIgnoreCase));

        if (selectedOption != null) return selectedOption;

        if (int.TryParse(value, out var index) && options.Length > index && index >= 0) return options[index];

        if (bool.TryParse(value, out var boolValue))
        {
            selectedOption = options.FirstOrDefault(o => o.OptionValue != null && string.Equals(o.OptionValue.Value, boolValue ? "1" : "0", StringComparison.CurrentCultureIgnoreCase));
            if (selectedOption != null) return selectedOption;
        }

        return options[0];
    }

    /// <summary>
    /// The space's scheduled policy report: the first schedule of the task whose SCHEDULED parameter is "True", else a
    /// default (day 1, Monday, from now) that is not scheduled.
    /// </summary>
    public async Task<WindowsAgentPolicyReport> GetWindowsAgentPolicyReportSchedule(int packageId)
    {
        var schedule = (await _proxyProvider.Scheduler.GetSchedulesByTaskAsync(packageId, "SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT"))
            .FirstOrDefault(t => GetTaskParameterByName(t, "SCHEDULED")?.ParameterValue == bool.TrueString);

        if (schedule == null)
        {
            return new WindowsAgentPolicyReport
            {
                MonthDay = 1,
                StartTime = DateTimeOffset.Now,
                WeekDay = ScheduleWeekDaysUi.Monday,
                OrganizationId = string.Empty
            };
        }

        return new WindowsAgentPolicyReport
        {
            ScheduleId = schedule.ScheduleId,
            StartTime = schedule.StartTime,
            ScheduleType = Enum.Parse<ScheduleTypeUi>(schedule.ScheduleTypeId),
            WeekDay = (ScheduleWeekDaysUi)schedule.WeekDays,
            MonthDay = schedule.MonthDay,
            Email = GetTaskParameterByName(schedule, "EMAIL_ADDRESS_TO_NOTIFY")?.ParameterValue ?? string.Empty,
            OrganizationId = GetTaskParameterByName(schedule, "ORGANIZATION_ID")?.ParameterValue,
            EnableSchedule = true,
            NotificationGroupIds = await _proxyProvider.Scheduler.GetScheduleNotificationGroupsAsync(schedule.ScheduleId)
        };
    }

    /// <summary>
    /// One device for its details page: the device as the Enterprise Server holds it, with the statuses that the device
    /// list shows worked out from its agent's report and its profile's settings. Null when no device has the id or the
    /// device under the id has another guid.
    /// </summary>
    public async Task<DeviceInfoUi> GetDevice(Guid guid, int id, int packageId, bool withInfo)
    {
        var device = await _proxyProvider.WindowsAgent.GetDeviceByIdAsync(id, withInfo);
        if (device == null || device.Guid != guid)
            return null;

        var agentInfo = GetDeviceInfo(device);
        var settings = await GetDeviceSettings(device.ItemID, device.SettingId, device.DeviceType);
        var row = MapToDeviceRow(device, agentInfo, settings);

        var info = WebMapper.ToDeviceInfoUi(device);
        info.PackageId = device.PackageId != 0 ? device.PackageId : packageId;
        info.AgentVersion = row.AgentVersion;
        info.UpdatesStatus = row.UpdatesStatus;
        info.SlaBreachReason = row.SlaBreachReason;
        info.UnsignedDrivers = row.UnsignedDrivers;
        info.FirewallInfo = row.FirewallStatus;
        info.Applications = row.Applications;
        info.PendingReboot = GetPendingReboot(agentInfo);
        info.ScreenConnectIntegration = settings.ScreenConnectIntegrationEnabled;
        return info;
    }

    /// <summary>
    /// The device grid's filters for the devices that the filter selects: the number of devices under each status, and
    /// each property filter with its values and their counts.
    /// </summary>
    public async Task<DeviceFiltersModel> GetFilterList(DeviceTablePagedFilter filter)
    {
        ArgumentNullException.ThrowIfNull(filter);

        var req = WebMapper.ToDevicesFilter(filter);
        var statuses = await _proxyProvider.WindowsAgent.GetDeviceGridStatusFiltersAsync(req);
        var properties = await _proxyProvider.WindowsAgent.GetDeviceGridPropertyFiltersAsync(req);

        return new DeviceFiltersModel
        {
            StatusFilter = statuses?.ToDictionary(x => x.Key.MapEnum<DeviceFilterStatusUi>(), x => x.Value)
                           ?? new Dictionary<DeviceFilterStatusUi, int>(),
            PropertyFilter = (properties ?? new Dictionary<DevicePropertyFilter, Dictionary<string, int>>())
                .Select(p => new DevicePropertyDropdownModelUi
                {
                    Name = p.Key.ToString(),
                    Value = p.Key.MapEnum<DevicePropertyFilterUi>(),
                    Count = p.Value?.Values.Sum() ?? 0,
                    Items = (p.Value ?? new Dictionary<string, int>())
                        .Select(v => new DevicePropertyDropdownModelItemUi { Name = v.Key, Value = v.Key, Count = v.Value })
                        .ToList()
                }).ToArray()
        };
    }
}

/// <summary>The agent report's reading that DevicesService.DeviceRows asks of it.</summary>
internal static class AgentInfoChecks
{
    /// <summary>
    /// Whether the device's antivirus is as it should be: null without the report's antivirus section; false when the
    /// status it reports is empty or says the antivirus is off, disabled or out of date.
    /// </summary>
    public static bool? GetIsAntivirusOptimal(this TalleRex.EnterpriseServer.Base.WindowsAgent.Base.AgentInfo info)
    {
        if (info?.SystemInfo?.Antivirus is not { } antivirus)
            return null;

        var status = antivirus.Status ?? string.Empty;
        return status.Length > 0
               && !status.Contains("off", StringComparison.OrdinalIgnoreCase)
               && !status.Contains("disabled", StringComparison.OrdinalIgnoreCase)
               && !status.Contains("out of date", StringComparison.OrdinalIgnoreCase);
    }
}
