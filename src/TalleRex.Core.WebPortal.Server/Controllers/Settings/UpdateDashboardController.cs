/*
 * Exposes the update dashboard's POST endpoints to authorized users; each endpoint forwards to a
 * proxy service (system, scheduler, users, tasks or servers) and maps the result into UI types. A
 * scheduled server upgrade is stored as a scheduler entry under one fixed task id, whose
 * parameters carry the server list and two boolean flags. CreateSchedule builds that entry, and
 * GetSchedule reads it back by reversing the week-day bit and parameter encodings. Notification
 * emails and the verbose-check flag live in the UPDATE_DASHBOARD settings of user id 1, which the
 * settings endpoints read, change and write back whole. Other endpoints report versions, logs,
 * running tasks and maintenance mode, or start and stop upgrades, including an Azure-only web
 * update.
 */
using TalleRex.Base.OS;
using TalleRex.Base.OS.Contracts;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Upgrade;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Core;
using TalleRex.Providers.Base.OS;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

[Authorize]
[ApiController]
[Route("api/Settings/[controller]/[action]")]
public class UpdateDashboardController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IUpdateDashboardController
{
    /// <summary>
    /// Task id shared by CreateSchedule, GetSchedule and RemoveSchedule, so all three work on the
    /// same schedule and parameter set.
    /// </summary>
    private const string SCHEDULE_TASK_ID = "SCHEDULE_TASK_UPDATE_SERVERS_BY_SCHEDULED_TIME";

    [HttpPost]
    public async Task<TaskLogDetailsUi[]> GetLastUpdateLog()
    {
        var res = await Proxies.System.GetLastUpdateLogAsync();
        return WebMapper.ToArray(res, WebMapper.ToTaskLogDetailsUi);
    }

    [HttpPost]
    public async Task RemoveSchedule()
    {
        // Looks the schedule up by task id, because the caller does not pass a schedule id.
        var schedule = await Proxies.Scheduler.GetScheduleByTaskAsync(SCHEDULE_TASK_ID);
        await Proxies.Scheduler.DeleteScheduleAsync(schedule!.ScheduleId);
    }

    [HttpPost]
    public async Task<int> CreateOrUpdateSchedule(UpdateDashboardSchedule schedule)
    {
        var result = schedule.ScheduleId;
        var scheduleInfo = CreateSchedule(schedule.ScheduleId, schedule.RemoveScheduleAfterExecution, schedule.AutoDisableMaintenanceMode, schedule.WeekMonthDay, schedule.ScheduleTypeId, schedule.StartTime, schedule.Servers);
        // A ScheduleId of 0 means a new schedule: the add call's returned id is sent back.
        // Otherwise the entry is updated and the caller's own id is returned.
        if (scheduleInfo.ScheduleId == 0)
        {
            result = await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(scheduleInfo);
        }
        else
        {
            await Proxies.Scheduler.UpdateScheduleWithNoRestrictionsAsync(scheduleInfo);
        }

        // Emails are saved on every save, even when only the schedule changed; this does the same
        // work as UpdateEmails.
        var userSetting = await Proxies.Users.GetUserSettingsAsync(1, UserSettings.UPDATE_DASHBOARD);
        userSetting["EmailsNotification"] = schedule.Emails;
        await Proxies.Users.UpdateUserSettingsAsync(userSetting.UserId, userSetting);

        return result;
    }

    [HttpPost]
    public async Task StartSchedule(UpdateDashboardSchedule schedule)
    {
        var scheduleInfo = CreateSchedule(schedule.ScheduleId, schedule.RemoveScheduleAfterExecution, schedule.AutoDisableMaintenanceMode, schedule.WeekMonthDay, schedule.ScheduleTypeId, schedule.StartTime, schedule.Servers);
        // Forces a one-time run whatever type the client chose. Both the enum and its string name
        // are set so they agree, and the add call is used regardless of ScheduleId.
        scheduleInfo.ScheduleType = ScheduleType.OneTime;
        scheduleInfo.ScheduleTypeId = "OneTime";
        await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(scheduleInfo);
        await UpdateEmails(schedule.Emails);
    }

    [HttpPost]
    public async Task<UpdateDashboardSchedule?> GetSchedule()
    {
        var schedules = await Proxies.Scheduler.GetSchedulesByTaskAsync(1, SCHEDULE_TASK_ID);
        // Only the first schedule for the task id is used.
        var schedule = schedules.FirstOrDefault();
        var userSetting = await Proxies.Users.GetUserSettingsAsync(1, UserSettings.UPDATE_DASHBOARD);
        if (schedule is null)
        {
            // With no stored schedule, the client gets defaults: monthly on day 1, starting at
            // today's midnight, no servers, with the saved emails still filled in.
            return new UpdateDashboardSchedule() { AutoDisableMaintenanceMode = true, Emails = userSetting["EmailsNotification"], RemoveScheduleAfterExecution = false, ScheduleId = 0, ScheduleTypeId= ScheduleTypeUi.Monthly, WeekMonthDay = 1, Servers = [], StartTime = DateTimeOffset.Now.Date };
        }
        var param = await Proxies.Scheduler.GetScheduleParametersAsync(SCHEDULE_TASK_ID, schedule.ScheduleId);
        int day = 1;

        if (schedule.ScheduleType == ScheduleType.Weekly)
        {
            if (schedule.WeekDays == ScheduleWeekDays.None) day = 1;
            else
            {
                // Turns the weekly flag value back into a 1-based day by finding its lowest set
                // bit, the reverse of CreateSchedule's 1 << (day - 1). Example: WeekDays 4 shifts
                // twice, so n = 2 and day = 3. If several bits are set, the lowest one wins.
                int n = 0; int tmp = (int)schedule.WeekDays;
                while ((tmp & 1) == 0) { tmp >>= 1; n++; }
                day = n + 1;
            }
        }
        // For monthly schedules the stored MonthDay is used as is; other types keep day 1.
        if (schedule.ScheduleType == ScheduleType.Monthly)
        {
            day = schedule.MonthDay;
        }
        // Boolean parameters were written with bool.ToString ("True"/"False") and are compared
        // case-insensitively; a missing parameter reads as false. Servers parse from the comma
        // list, so "1, 2" becomes [1, 2]. ScheduleTypeId must be a ScheduleTypeUi name, which
        // CreateSchedule ensures by writing scheduleTypeId.ToString().
        return new UpdateDashboardSchedule()
        {
            AutoDisableMaintenanceMode = param.FirstOrDefault(x => x.ParameterId == "AUTO_DISABLE_MAINTENANCE_MODE")?.ParameterValue
                ?.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase) ?? false,
            Emails = userSetting["EmailsNotification"],
            RemoveScheduleAfterExecution = param.FirstOrDefault(x => x.ParameterId == "REMOVE_SCHEDULE_AFTER_EXECUTION")?.ParameterValue
                ?.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase)
            ?? false,
            ScheduleId = schedule.ScheduleId,
            ScheduleTypeId = Enum.Parse<ScheduleTypeUi>(schedule.ScheduleTypeId),
            WeekMonthDay = day,
            Servers = param.FirstOrDefault(x => x.ParameterId == "SERVER_MACHINES_ID")?.ParameterValue
                ?.Split(',')?.Select(x => int.Parse(x.Trim()))?.ToArray() ?? [],
            StartTime = schedule.StartTime.DateTime
        };
    }

    [HttpPost]
    public async Task<ServerMachineUi[]> GetServerMachines()
    {
        // Describes the local machine, with a "Portal" component carrying the short app version,
        // and passes it to the system service along with the request for the server machine list.
        var serverMachineLocal = new ServerMachine() { SID = MachineSID.GetMachineSid(), Guid = Runtime.OS.GetMachineGuid(), IsAzure = AzureDeploy.Instance.IsAzure() };
        serverMachineLocal.Components.Add(new ServerComponent() { Name = "Portal", Description = TalleRex.Base.OS.Server.ToShortVersion(Runtime.AppVersion.ToString()), IsAzure = serverMachineLocal.IsAzure });
        var serverMachines = await Proxies.System.GetServerMachinesAsync(serverMachineLocal);
        return WebMapper.ToArray(serverMachines, WebMapper.ToServerMachineUi);
    }

    private ScheduleInfo CreateSchedule(int scheduleId, bool removeScheduleAfterExecution, bool autoDisableMaintenanceMode, int weekMonthDay, ScheduleTypeUi scheduleTypeId, DateTime startTime, int[] servers)
    {
        // Only the hour and minute of startTime are used, placed on today's date and moved to
        // tomorrow if that time has already passed. Example: at 14:30, a 09:00 start becomes
        // tomorrow 09:00, 14:30 also becomes tomorrow, and 14:45 stays today.
        var clock = DateTime.Now;
        var _date = new DateTime(clock.Year, clock.Month, clock.Day, startTime.Hour, startTime.Minute, 0);
        if (startTime.Hour < clock.Hour)
            _date = _date.AddDays(1);
        if (startTime.Hour == clock.Hour && startTime.Minute <= clock.Minute)
            _date = _date.AddDays(1);

        var schedule = new ScheduleInfo
        {
            Parameters = [
            new ScheduleTaskParameterInfo { TaskId = SCHEDULE_TASK_ID, DataType = ScheduleTaskParameterType.String, ParameterId = "SERVER_MACHINES_ID", ParameterValue = string.Join(",", servers) },
            new ScheduleTaskParameterInfo { TaskId = SCHEDULE_TASK_ID, DataType = ScheduleTaskParameterType.Boolean, ParameterId = "AUTO_DISABLE_MAINTENANCE_MODE", ParameterValue = autoDisableMaintenanceMode.ToString() },
            new ScheduleTaskParameterInfo { TaskId = SCHEDULE_TASK_ID, DataType = ScheduleTaskParameterType.Boolean, ParameterId = "REMOVE_SCHEDULE_AFTER_EXECUTION", ParameterValue = removeScheduleAfterExecution.ToString() }
        ],
            PackageId = 1,
            TaskId = SCHEDULE_TASK_ID,
            ScheduleName = "UpgradeServerByScheduledTimeTask",
            ScheduleTypeId = scheduleTypeId.ToString(),
            FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
            ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
            Interval = 3600,
            StartTime = _date,
            MaxExecutionTime = 3600 * 2,
            PriorityId = "Normal",
            Enabled = true,
            MonthDay = weekMonthDay,
            WeekDays = scheduleTypeId == ScheduleTypeUi.Weekly ? (ScheduleWeekDays)(1 << (weekMonthDay - 1)) : ScheduleWeekDays.SUN,
            HistoriesNumber = 0,
            ScheduleId = scheduleId
        };
        return schedule;
    }

    [HttpPost]
    public async Task<InstallerLogEntryUi?> GetInstallationLog(int serverId)
    {
        var res = await Proxies.System.GetInstallationLogAsync(serverId);
        return WebMapper.ToInstallerLogEntryUi(res);
    }

    [HttpPost]
    public async Task<MaintenanceModeUi> GetMaintenanceMode()
    {
        var res = await Proxies.System.GetMaintenanceModeAsync();
        return WebMapper.ToMaintenanceModeUi(res);
    }

    [HttpPost]
    public async Task<string> GetEmailsNotification()
    {
        var userSetting = await Proxies.Users.GetUserSettingsAsync(1, UserSettings.UPDATE_DASHBOARD);
        // An empty stored value falls back to the current effective user's email, so the client
        // always gets some address to show.
        if (!string.IsNullOrEmpty(userSetting["EmailsNotification"]))
        {
            return userSetting["EmailsNotification"];
        }
        var authorizedUser = await AuthorizedUser.GetEffectiveUser();
        return authorizedUser.Email;
    }

    [HttpPost]
    public async Task ResetCache()
    {
        await Proxies.Servers.ResetCacheAsync();
    }

    [HttpPost]
    public async Task<string> GetLatestVersionNumber()
    {
        var version = await Proxies.System.GetLatestVersionNumberAsync();
        // The service can return an error code as a numeric string in place of a version. Both
        // codes checked here are raised to the client as AzureBlobStorageUnavailable.
        if (version == ((int)AuthorizationResultCode.FTPGitServerIsBusy).ToString() || version == ((int)AuthorizationResultCode.AzureBlobStorageUnavailable).ToString())
        {
            throw ApiExceptionHelper.CreateApiException((int)AuthorizationResultCode.AzureBlobStorageUnavailable);
        }
        return version;
    }

    [HttpPost]
    public async Task<DateTime?> GetBuildDate(string latestVersion)
    {
        var res = await Proxies.System.GetBuildDateAsync(latestVersion);
        return res;
    }

    [HttpPost]
    public async Task<bool> AnyComponentDifferentVersion()
    {
        var res = await Proxies.System.AnyComponentDifferentVersionAsync();
        return res;
    }

    [HttpPost]
    public async Task UpdateEmails(string emails)
    {
        var userSetting = await Proxies.Users.GetUserSettingsAsync(1, UserSettings.UPDATE_DASHBOARD);
        userSetting["EmailsNotification"] = emails;
        await Proxies.Users.UpdateUserSettingsAsync(userSetting.UserId, userSetting);
    }

    [HttpPost]
    public async Task<string[]> GetRunningTasks()
    {
        // Union merges the names from the four statuses and removes duplicates, so a name that
        // shows up under two statuses is listed once.
        var tasks = (await Proxies.Tasks.GetProcessTaskNamesAsync(BackgroundTaskStatus.Running))
               .Union(await Proxies.Tasks.GetProcessTaskNamesAsync(BackgroundTaskStatus.Queued))
               .Union(await Proxies.Tasks.GetProcessTaskNamesAsync(BackgroundTaskStatus.WaitingForResources))
               .Union(await Proxies.Tasks.GetProcessTaskNamesAsync(BackgroundTaskStatus.Terminating));
        // Upgrade tasks are filtered out, so only other work that is still in progress is
        // returned.
        return [.. tasks.Where(t => !UpgradeTaskNames.IsUpgradeTaskDisplayName(t))];
    }

    [HttpPost]
    public async Task ForceClearCurrentTasks()
    {
        await Proxies.Tasks.ForceClearCurrentTasksAsync();
    }

    [HttpPost]
    public async Task EnableMaintenanceMode()
    {
        await Proxies.System.SetMaintenanceModeAsync(MaintenanceMode.Enabled);
    }

    [HttpPost]
    public async Task DisableMaintenanceMode()
    {
        await Proxies.System.SetMaintenanceModeAsync(MaintenanceMode.Disabled);
    }

    [HttpPost]
    public async Task UpgradeServer(int[] serverId, bool autoDisableMode)
    {  
        await Proxies.System.UpgradeAsync(string.Join(",", serverId), autoDisableMode);
    }

    [HttpPost]
    public async Task UpgradeAzure()
    {
        // Outside Azure this endpoint does nothing and returns normally.
        if (!AzureDeploy.Instance.IsAzure())
            return;
        try
        {
            await AzureDeploy.Instance.UpdateAsync(ServerTypes.Web);
        }
        catch 
        {
            try
            {
                // After a failed web update, maintenance mode is turned off if it is on, and the
                // need-update flag is set to "1" so the dashboard reports that an update is still
                // pending.
                var currentMode = await Proxies.System.GetMaintenanceModeAsync();
                if (currentMode != MaintenanceMode.Disabled)
                {
                    await Proxies.System.SetMaintenanceModeAsync(MaintenanceMode.Disabled);
                    await Proxies.System.SetNeedUpdateDashboardAsync("1");
                }
            }
            catch
            {
                // Ignore secondary failures while attempting to restore maintenance mode
            }
            // Rethrows the original update failure, keeping its stack, even after the cleanup step
            // runs.
            throw;
        }
    }

    [HttpPost]
    public async Task<bool> IsScheduleUpdateExecuting()
    {
        // Only tasks in Running status count here; queued or waiting upgrade tasks give false.
        var tasks = await Proxies.Tasks.GetProcessTaskNamesAsync(BackgroundTaskStatus.Running);
        var updateTasks = tasks.Where(UpgradeTaskNames.IsUpgradeTaskDisplayName).ToList();
        return updateTasks.Count > 0;
    }

    [HttpPost]
    public async Task<bool> IsUpdateTaskCreated()
    {
        var tasksTable = await Proxies.Scheduler.GetSchedulesAsync(1);
        for (int i = 0; i < tasksTable.Tables[0].Rows.Count; i++)
        {
            // Exact match on "SCHEDULE_TASK_UPDATE_SERVERS", a different id from SCHEDULE_TASK_ID,
            // so the scheduled-time upgrade entry does not count. Only the first table of the
            // result is scanned.
            if ((string?)tasksTable.Tables[0].Rows[i]["TaskID"] == "SCHEDULE_TASK_UPDATE_SERVERS")
            {
                return true;
            }
        }
        return false;
    }

    [HttpPost]
    public async Task<bool> GetNeedUpdateDashboard()
    {
        var res = await Proxies.System.GetNeedUpdateDashboardAsync();
        // The flag is stored as a string: only "1" is true, and any other value, including null,
        // is false.
        return res == "1";
    }

    [HttpPost]
    public async Task SetNeedUpdateDashboard(bool needUpdate)
    {
        await Proxies.System.SetNeedUpdateDashboardAsync(needUpdate ? "1" : "0");
    }

    [HttpPost]
    public async Task ForceStop()
    {
        await Proxies.System.ForceStopAsync();
    }

    [HttpPost]
    public async Task<bool> GetVerboseServerCheck()
    {
        var userSetting = await Proxies.Users.GetUserSettingsAsync(1, UserSettings.UPDATE_DASHBOARD);
        var v = userSetting["VerboseServerCheck"];
        // Verbose is on by default: an empty or missing value gives true, "false" or "0" (in any
        // case) gives false, and any other text gives true.
        return string.IsNullOrEmpty(v) || (!v.Equals("false", StringComparison.OrdinalIgnoreCase) && !v.Equals("0", StringComparison.OrdinalIgnoreCase));
    }

    [HttpPost]
    public async Task SetVerboseServerCheck(bool verbose)
    {
        var userSetting = await Proxies.Users.GetUserSettingsAsync(1, UserSettings.UPDATE_DASHBOARD);
        // Written as "true"/"false", which GetVerboseServerCheck reads back case-insensitively.
        userSetting["VerboseServerCheck"] = verbose ? "true" : "false";
        await Proxies.Users.UpdateUserSettingsAsync(userSetting.UserId, userSetting);
    }

    [HttpPost]
    public async Task<string?> GetAppServicePlanSku()
    {
        if (!AzureDeploy.Instance.IsAzure())
            return null;
        // The plan comes from a synchronous property and is wrapped in Task.FromResult; outside
        // Azure the result is null.
        return await Task.FromResult(AzureDeploy.Instance.AppPlan);
    }
}
