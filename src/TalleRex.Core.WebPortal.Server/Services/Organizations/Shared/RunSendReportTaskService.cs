/*
 * Builds and saves the page model for a recurring report-mailing schedule that belongs to one
 * organization. GetModel fills in organization details and a default email through the enterprise
 * server proxies. For a new model it also loads the task's existing recurring schedule whose
 * ORGANIZATION_ID parameter matches that organization. SaveSchedule and EnableSchedule add, update
 * or delete that schedule, while SendNow queues a one-time schedule flagged for removal after it
 * runs. The model's ScheduleId string carries state between calls: "0" means nothing is stored
 * yet, so SaveSchedule adds a schedule rather than updating one.
 */
using System.Data;
using TalleRex.Core.WebPortal.Dto.Organizations.Shared;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.Providers.Base.HostedSolution;
using ScheduleTypeUi = TalleRex.Core.WebPortal.Dto.Organizations.Shared.ScheduleTypeUi;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Shared;

public class RunSendReportTaskService : IScopedService
{
    private readonly IProxyProvider _proxies;

    public RunSendReportTaskService(IProxyProvider proxies)
    {
        _proxies = proxies;
    }

    /// <summary>
    /// Organization lookups run only when the incoming model is for a different organization item,
    /// so a posted-back model for the same item keeps its values. Schedule binding runs only when
    /// no model was passed in.
    /// </summary>
    public async Task<RunSendReportTaskUiModel> GetModel(
        RunSendReportTaskUiModel model,
        int orgItemId,
        int packageId,
        string taskId)
    {
        var uiModel = model ?? new RunSendReportTaskUiModel();

        if (uiModel.OrgItemId != orgItemId)
        {
            // An email already on the model is kept; otherwise the summary letter's welcome email
            // fills both Mail and MailForSchedule.
            if (string.IsNullOrEmpty(uiModel.Mail))
            {
                var summuryLetter = await _proxies.Organizations.GetOrganizationUserSummuryLetterAsync(
                    orgItemId,
                    0,
                    false,
                    false,
                    false);

                uiModel.MailForSchedule = uiModel.Mail = summuryLetter?.WelcomeUserEmail;
            }

            // BindSchedule must run after this block, because GetSchedule filters on the
            // OrganizationId and OrganizationPackageId set here.
            var org = await _proxies.Organizations.GetOrganizationAsync(orgItemId);

            uiModel.OrgItemId = orgItemId;
            uiModel.OrganizationId = org.OrganizationId;
            uiModel.OrganizationPackageId = org.PackageId;
        }

        if (model == null)
        {
            // "0" stands for no stored schedule; BindSchedule replaces it when a matching schedule
            // is found.
            uiModel.ScheduleId = "0";

            await BindSchedule(uiModel, taskId);
        }

        return uiModel;
    }

    /// <summary>
    /// With no matching schedule, EnableSchedule and PanelScheduleVisible become false and the
    /// timing fields stay as they were.
    /// </summary>
    private async Task BindSchedule(RunSendReportTaskUiModel uiModel, string taskId)
    {
        ScheduleInfo? schedule = await GetSchedule(uiModel, taskId);

        uiModel.EnableSchedule = schedule != null;
        uiModel.PanelScheduleVisible = uiModel.EnableSchedule;

        if (schedule != null)
        {
            // The stored EMAIL parameter replaces only MailForSchedule, so Mail, which SendNow
            // uses, keeps the organization's default.
            ScheduleTaskParameterInfo? emailParameter =
                Array.Find(schedule.Parameters, p => p.ParameterId == "EMAIL");

            if (emailParameter != null)
            {
                uiModel.MailForSchedule = emailParameter.ParameterValue;
            }

            uiModel.ScheduleId = schedule.ScheduleId.ToString();
            uiModel.NotificationGroupIds =
                await _proxies.Scheduler.GetScheduleNotificationGroupsAsync(schedule.ScheduleId);
            uiModel.StartTime = schedule.StartTime;
            uiModel.WeekDays = (ScheduleWeekDaysUi)schedule.WeekDays;
            uiModel.MonthDay = schedule.MonthDay;
            uiModel.MaxExecutionTimeInSeconds = schedule.MaxExecutionTime;

            // Any schedule type other than these three leaves Schedule unchanged.
            switch (schedule.ScheduleType)
            {
                case ScheduleType.Daily:
                    uiModel.Schedule = ScheduleTypeUi.Daily;

                    break;
                case ScheduleType.Monthly:
                    uiModel.Schedule = ScheduleTypeUi.Monthly;

                    break;
                case ScheduleType.Weekly:
                    uiModel.Schedule = ScheduleTypeUi.Weekly;

                    break;
            }
        }

        // Runs whether or not a schedule was found, so the visibility flags always match the final
        // Schedule value.
        ToggleControls(uiModel);
    }

    private static void ToggleControls(RunSendReportTaskUiModel uiModel)
    {
        uiModel.WeeklyVisible = uiModel.Schedule == ScheduleTypeUi.Weekly;
        uiModel.MonthlyVisible = uiModel.Schedule == ScheduleTypeUi.Monthly;

        // A weekly schedule with no day chosen defaults to Sunday, so the weekly form never starts
        // with an empty day set.
        if (uiModel.WeeklyVisible && uiModel.WeekDays == ScheduleWeekDaysUi.None)
        {
            uiModel.WeekDays = ScheduleWeekDaysUi.Sunday;
        }
    }

    /// <summary>
    /// Expects table 0 to hold schedule rows and table 1 their parameters. A null WeekDays column
    /// becomes value 1. One-time schedules are dropped by a lower-cased comparison, so "OneTime"
    /// and "ONETIME" are both excluded.
    /// </summary>
    private async Task<ScheduleInfo?> GetSchedule(RunSendReportTaskUiModel uiModel, string taskId)
    {
        System.Data.DataSet? shedulesDataSet = await _proxies.Scheduler.GetSchedulesAsync(Convert.ToInt32(uiModel.OrganizationPackageId));

        var schedules = shedulesDataSet.Tables[0].AsEnumerable()
            .Select(r => new ScheduleInfo
            {
                ScheduleId = r.Field<int>("ScheduleID"),
                TaskId = r.Field<string>("TaskID"),
                ScheduleTypeId = r.Field<string>("ScheduleTypeID"),
                FromTime = r.Field<DateTimeOffset>("FromTime"),
                ToTime = r.Field<DateTimeOffset>("ToTime"),
                StartTime = r.Field<DateTimeOffset>("StartTime"),
                MonthDay = r.Field<int>("MonthDay"),
                WeekDays = (ScheduleWeekDays)(r.Field<int?>("WeekDays") ?? 1),
                Interval = r.Field<int>("Interval"),
                MaxExecutionTime = r.Field<int>("MaxExecutionTime")
            })
            .Where(s => s.TaskId == taskId && s.ScheduleTypeId.ToLower() != "onetime")
            .ToList();


        // This query is deferred, so it is evaluated again for each schedule in the loop below,
        // and only parameters of kept schedules pass.
        var shedulesParameters = shedulesDataSet.Tables[1].AsEnumerable().Select(r => new
        {
            ScheduleId = r.Field<int>("ScheduleID"),
            ParameterId = r.Field<string>("ParameterId"),
            ParameterValue = r.Field<string>("ParameterValue")
        }).Where(p => schedules.Exists(s => s.ScheduleId == p.ScheduleId));

        foreach (ScheduleInfo schedule in schedules)
        {
            schedule.Parameters = shedulesParameters
                .Where(p => p.ScheduleId == schedule.ScheduleId)
                .Select(p => new ScheduleTaskParameterInfo
                {
                    ParameterId = p.ParameterId,
                    ParameterValue = p.ParameterValue
                }).ToArray();
        }

        // Parameters is non-null here because the loop gave every listed schedule an array. If
        // several schedules match the organization, the first in list order wins; if none match,
        // the result is null.
        ScheduleInfo? model =
            schedules.Find(s => Array.Exists(
                s.Parameters!,
                p => p.ParameterId == "ORGANIZATION_ID" && p.ParameterValue == uiModel.OrganizationId));

        return model;
    }

    /// <summary>
    /// Schedule must have a value, or reading .Value throws. A ScheduleId of "0" adds a new
    /// schedule: a negative result becomes an ApiException, and a non-negative one becomes the
    /// model's new ScheduleId. Any other id updates the stored schedule. Notification groups are
    /// then written, with an empty array when none are chosen.
    /// </summary>
    public async Task<RunSendReportTaskUiModel> SaveSchedule(RunSendReportTaskUiModel model, string taskId, string reportTaskName)
    {
        ScheduleInfo schedule = CreateSchedule("false", model.Schedule!.Value.ToString(), taskId, model, reportTaskName);
        if (schedule.ScheduleId == 0)
        {
            int res = await _proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
            if (res < 0)
            {
                throw res.CreateApiException();
            }

            model.ScheduleId = res.ToString();
        }
        else
        {
            await _proxies.Scheduler.UpdateScheduleWithNoRestrictionsAsync(schedule);
        }

        await _proxies.Scheduler.SetScheduleNotificationGroupsAsync(
            Convert.ToInt32(model.ScheduleId),
            model.NotificationGroupIds ?? []);

        return model;
    }

    /// <summary>
    /// With sendNow the EMAIL parameter takes Mail instead of MailForSchedule. The removal flag is
    /// passed as the text "true" or "false" for a Bool parameter. For example, reportTaskName
    /// "Report" and OrganizationId "org1" give the name "Report: org1". FromTime and ToTime span
    /// one whole day on a fixed date.
    /// </summary>
    private static ScheduleInfo CreateSchedule(
        string removeScheduleAfterExecution,
        string scheduleTypeId,
        string taskId,
        RunSendReportTaskUiModel model,
        string reportTaskName,
        bool sendNow = false)
    {
        var taskParameters = new[]
        {
            new ScheduleTaskParameterInfo
            {
                TaskId = taskId,
                DataType = ScheduleTaskParameterType.Text,
                ParameterId = "EMAIL",
                ParameterValue = sendNow ? model.Mail : model.MailForSchedule
            },
            new ScheduleTaskParameterInfo
            {
                TaskId = taskId,
                DataType = ScheduleTaskParameterType.Text,
                ParameterId = "ORGANIZATION_ID",
                ParameterValue = model.OrganizationId
            },
            new ScheduleTaskParameterInfo
            {
                TaskId = taskId,
                DataType = ScheduleTaskParameterType.Bool,
                ParameterId = "REMOVE_SCHEDULE_AFTER_EXECUTION",
                ParameterValue = removeScheduleAfterExecution
            }
        };

        var scheduleItem = new ScheduleInfo
        {
            Parameters = taskParameters,
            PackageId = model.OrganizationPackageId,
            TaskId = taskId,
            ScheduleName = $"{reportTaskName}: {model.OrganizationId}",
            ScheduleTypeId = scheduleTypeId,
            FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
            ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
            Interval = 3600, // 1 hours
            StartTime = model.StartTime,
            MaxExecutionTime = model.MaxExecutionTimeInSeconds,
            PriorityId = "Normal",
            Enabled = true,
            MonthDay = model.MonthDay,
            WeekDays = (ScheduleWeekDays)model.WeekDays,
            HistoriesNumber = 0,
            ScheduleId = Convert.ToInt32(model.ScheduleId)
        };

        return scheduleItem;
    }

    /// <summary>
    /// Errors from either branch are not rethrown; their message goes to ErrorMessage, and
    /// EnableSchedule is set back to true.
    /// </summary>
    public async Task<RunSendReportTaskUiModel> EnableSchedule(RunSendReportTaskUiModel model, string taskId,
        string reportTaskName)
    {
        // Turning scheduling off deletes the stored schedule and resets ScheduleId to "0", so a
        // later save adds a new one.
        if (!model.EnableSchedule)
        {
            try
            {
                await _proxies.Scheduler.DeleteScheduleWithNoRestrictionsAsync(Convert.ToInt32(model.ScheduleId));
                model.ScheduleId = "0";
                model.Message = LocalizationHelper.Localize(this, "Schedule removed");
            }
            catch (Exception ex)
            {
                model.ErrorMessage = ex.Message;
                model.EnableSchedule = true;
            }
        }
        else
        {
            try
            {
                // A null, empty or whitespace-only MailForSchedule is rejected before anything is
                // saved.
                if (string.IsNullOrEmpty(model.MailForSchedule?.Trim()))
                {
                    throw new ApiException(LocalizationHelper.Localize(this, "Email is Empty"));
                }

                // The type is forced to Weekly on every enable; SaveSchedule still updates rather
                // than adds when ScheduleId is not "0".
                model.Schedule = ScheduleTypeUi.Weekly;
                await SaveSchedule(model, taskId, reportTaskName);
                model.Message = LocalizationHelper.Localize(this, "New Schedule created");
            }
            catch (Exception ex)
            {
                model.ErrorMessage = ex.Message;
                model.EnableSchedule = true;
            }
        }

        return model;
    }

    /// <summary>
    /// Queues a one-time schedule that uses Mail and carries a removal flag of "true". The model's
    /// ScheduleId is left unchanged.
    /// </summary>
    public async Task SendNow(RunSendReportTaskUiModel model, string taskId, string reportTaskName)
    {
        ScheduleInfo schedule = CreateSchedule("true", "OneTime", taskId, model, reportTaskName, true);
        int res = await _proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
        if (res < 0)
        {
            throw res.CreateApiException();
        }

        int[]? groupIds = model.NotificationGroupIds;
        // Notification groups are attached to the new schedule id only when at least one group is
        // chosen.
        if (groupIds != null && groupIds.Length > 0)
        {
            await _proxies.Scheduler.SetScheduleNotificationGroupsAsync(res, model.NotificationGroupIds);
        }
    }
}
