/*
 * Exposes authorized POST endpoints for an organization's security groups and for scheduling a
 * security-groups report. Most actions pass their arguments unchanged to the injected
 * SecurityGroupsService and return its result. The report actions build a ScheduleInfo carrying
 * three task parameters (email, organization id and a remove-after-execution flag) and hand it to
 * the scheduler proxy. Saving adds, updates or deletes the schedule depending on EnableSchedule
 * and ScheduleId, while sending registers a one-time schedule whose start is a minute in the past.
 * O365 group existence is checked by asking the Microsoft Online proxy for the group's members.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Server.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// Every action requires an authenticated user and is reached by controller and action name,
    /// for example api/Organizations/Organization/SecurityGroups/SyncGroup.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class SecurityGroupsController : ControllerBaseExt, ISecurityGroupsController
    {
        private readonly SecurityGroupsService _securityGroupsService;

        public SecurityGroupsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, SecurityGroupsService securityGroupsService)
            : base(proxies, authorizedUser)
        {
            _securityGroupsService = securityGroupsService;
        }

        [HttpPost]
        public async Task<TablePagedDataUi<ExchangeAccountUi>> GetSecurityGroups(SecurityGroupsTableFilter filter)
        {
            return await _securityGroupsService.GetSecurityGroups(filter);
        }

        [HttpPost]
        public async Task DeleteSecurityGroup(int orgItemId, int securityGroupId)
        {
            await _securityGroupsService.DeleteSecurityGroup(orgItemId, securityGroupId);
        }

        [HttpPost]
        public async Task SyncGroup(int orgItemId, int accountId)
        {
            await _securityGroupsService.SyncGroup(orgItemId, accountId);
        }

        [HttpPost]
        public async Task UnsyncGroup(int orgItemId, int accountId)
        {
            await _securityGroupsService.UnsyncGroup(orgItemId, accountId);
        }

        [HttpPost]
        public async Task<bool> LocationsAvailable(int packageId)
        {
            return await _securityGroupsService.LocationsAvailable(packageId);
        }

        [HttpPost]
        public async Task CleanReportsDirectory(int packageId, string fileName)
        {
            await _securityGroupsService.CleanReportsDirectory(packageId, fileName);
        }

        [HttpPost]
        public async Task<SecurityGroupsReport> GetSecurityGroupsReport(int orgItemId)
        {
            return await _securityGroupsService.GetSecurityGroupsReport(orgItemId);
        }

        [HttpPost]
        public async Task<SecurityGroupAzureUi> InitializeO365(int orgItemId, int packageId)
        {
            return await _securityGroupsService.InitializeO365(orgItemId, packageId);
        }

        [HttpPost]
        public async Task<bool> CreateSecurityGroup(int orgItemId, SecurityGroupAzureUi model)
        {
            return await _securityGroupsService.CreateSecurityGroup(orgItemId, model);
        }

        [HttpPost]
        public async Task UpdateSecurityGroupGeneralSettings(int orgItemId, int securityGroupId, OrganizationSecurityGroupUi model)
        {
            await _securityGroupsService.UpdateSecurityGroupGeneralSettings(orgItemId, securityGroupId, model);
        }

        [HttpPost]
        public async Task<ExchangeAccountUi[]> GetSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId)
        {
            return await _securityGroupsService.GetSecurityGroupAccounts(orgItemId, packageId, securityGroupId);
        }

        [HttpPost]
        public async Task UpdateSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId, ExchangeAccountUi[] accounts)
        {
            await _securityGroupsService.UpdateSecurityGroupAccounts(orgItemId, packageId, securityGroupId, accounts);
        }

        [HttpPost]
        public async Task<ReportScheduleModel> GetSecurityGroupsReportScheduleTask(int orgItemId, int packageId)
        {
            // Finds the stored report schedule by task id and the organization-id parameter. The
            // email lookup below uses null-conditional access, so this code allows the task to be
            // null.
            var task = await new ScheduleService(Proxies).GetSchedule(orgItemId, packageId, ScheduleTaskParamters.SecurityGroupsReportTask.ScheduleTaskId,
                ScheduleTaskParamters.SecurityGroupsReportTask.OrganizationIdParameter);
            // A separate ScheduleService instance turns the task into the UI schedule model.
            var scheduleModel = new ScheduleService(Proxies).GetReportSchedule(task);
            // The email is stored as a task parameter rather than a schedule field, so it is read
            // back from the parameter list. A missing task, list or parameter gives an empty
            // string instead of null.
            scheduleModel.Email = task?.Parameters?
                .FirstOrDefault(p => p.ParameterId == ScheduleTaskParamters.SecurityGroupsReportTask.EmailParameter)?.ParameterValue ?? string.Empty;

            return scheduleModel;
        }

        [HttpPost]
        public async Task<bool> CheckO365GroupExistence(int orgItemId, string groupId)
        {
            try
            {
                // The members are discarded. The call only probes for the group, and a normal
                // return means the group exists.
                await Proxies.MicrosoftOnline.GetGroupMembersAsync(orgItemId, groupId);
            }
            catch (Exception ex) when (ex.Message.Contains("does not exist", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            return true;
        }

        [HttpPost]
        public async Task SaveScheduleSecurityGroupsReport(int orgItemId, int packageId, ReportScheduleModel model)
        {
            // A null model fails here, before any scheduler call.
            ArgumentNullException.ThrowIfNull(model);

            if (model.EnableSchedule)
            {
                var schedule = CreateSecurityGroupsReportTask(orgItemId, packageId, model);

                // ScheduleId 0 marks a schedule that has not been stored yet, so it is added. Any
                // other id updates the stored schedule.
                if (schedule.ScheduleId == 0)
                {
                    await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
                }
                else
                {
                    await new ScheduleService(Proxies).UpdateScheduleWithNoRestrictions(schedule);
                }
            }
            else
            {
                // Disabling deletes by the model's ScheduleId without building a schedule, so it
                // relies on the id that GetSecurityGroupsReportScheduleTask returned to the
                // client.
                await Proxies.Scheduler.DeleteScheduleWithNoRestrictionsAsync(model.ScheduleId);
            }
        }

        [HttpPost]
        public async Task SendSecurityGroupsReport(int orgItemId, int packageId, ReportScheduleModel model)
        {
            ArgumentNullException.ThrowIfNull(model);

            // Forces a single run that is already due. The model is changed in place, and week day
            // and month day get fixed values, so the builder never sees leftover recurrence
            // settings. Because the type is OneTime, the remove-after-execution parameter becomes
            // "True".
            model.ScheduleType = ScheduleTypeUi.OneTime;
            model.StartTime = DateTimeOffset.Now.AddMinutes(-1);
            model.WeekDay = ScheduleWeekDaysUi.Monday;
            model.MonthDay = 1;
            var schedule = CreateSecurityGroupsReportTask(orgItemId, packageId, model);
            await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
        }

        /// <summary>
        /// Builds the scheduler record shared by saving and sending. It combines the caller's
        /// timing choices with fixed values and attaches the task parameters the report task reads.
        /// </summary>
        private static ScheduleInfo CreateSecurityGroupsReportTask(int orgItemId, int packageId, ReportScheduleModel model)
        {
            // Fixed values: a whole-day window on a placeholder date where only the time of day
            // varies, a 3600-second interval, an eight-hour maximum run (8*60*60 = 28800 seconds),
            // NextRun one minute ago and no kept history. A null ScheduleType falls back to the
            // name of the default ScheduleType value, and a null WeekDay falls back to Monday. A
            // present WeekDay is cast by number, so the numeric values of ScheduleWeekDaysUi and
            // ScheduleWeekDays must match.
            var schedule = new ScheduleInfo
            {
                ScheduleId = model.ScheduleId,
                PackageId = packageId,
                TaskId = ScheduleTaskParamters.SecurityGroupsReportTask.ScheduleTaskId,
                ScheduleName = $"Send {nameof(ScheduleTaskParamters.SecurityGroupsReportTask)}: {orgItemId}",
                ScheduleTypeId = model.ScheduleType?.ToString() ?? default(ScheduleType).ToString(),
                FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
                ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
                Interval = 3600,
                StartTime = model.StartTime,
                NextRun = DateTime.Now.AddMinutes(-1),
                MaxExecutionTime = 8 * 60 * 60,
                Priority = SchedulePriority.Normal,
                Enabled = true,
                MonthDay = model.MonthDay,
                NotificationGroupIds = model.NotificationGroupIds,
                WeekDays = model.WeekDay.HasValue ? (ScheduleWeekDays)model.WeekDay.Value : ScheduleWeekDays.Monday,
                HistoriesNumber = 0
            };

            // The variable names are swapped against their content: this one carries the email and
            // the next one carries the organization id. The ParameterId decides which is which.
            ScheduleTaskParameterInfo orgIdParam = new ScheduleTaskParameterInfo
            {
                TaskId = ScheduleTaskParamters.SecurityGroupsReportTask.ScheduleTaskId,
                DataType = ScheduleTaskParameterType.String,
                ParameterId = ScheduleTaskParamters.SecurityGroupsReportTask.EmailParameter,
                ParameterValue = model.Email
            };

            // The id is formatted with the invariant culture, so the text does not depend on the
            // server's locale settings.
            ScheduleTaskParameterInfo scheduleTypeParam = new ScheduleTaskParameterInfo
            {
                TaskId = ScheduleTaskParamters.SecurityGroupsReportTask.ScheduleTaskId,
                DataType = ScheduleTaskParameterType.String,
                ParameterId = ScheduleTaskParamters.SecurityGroupsReportTask.OrganizationIdParameter,
                ParameterValue = orgItemId.ToString(System.Globalization.CultureInfo.InvariantCulture)
            };

            // The flag is True when ScheduleType is null or OneTime. For example, a null type
            // gives "True" and any recurring type gives "False", written with the invariant
            // culture.
            var removeSchedulerAfterExecutionTypeParam = new ScheduleTaskParameterInfo
            {
                TaskId = ScheduleTaskParamters.SecurityGroupsReportTask.ScheduleTaskId,
                DataType = ScheduleTaskParameterType.Boolean,
                ParameterId = ScheduleTaskParamters.SecurityGroupsReportTask.RemoveScheduleAfterExecutionParameter,
                ParameterValue = (model.ScheduleType is null or ScheduleTypeUi.OneTime).ToString(System.Globalization.CultureInfo.InvariantCulture)
            };


            // Replaces whatever parameter list the record had with exactly these three entries.
            schedule.Parameters = [orgIdParam, scheduleTypeParam, removeSchedulerAfterExecutionTypeParam];

            return schedule;
        }
    }
}
