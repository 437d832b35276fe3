/*
 * Maps scheduler records to the portal's schedule model and writes them back. GetSchedule loads a
 * package's schedules through the scheduler proxy and keeps the recurring ones for one task. It
 * attaches their parameters, picks the schedule whose organization parameter holds the given item
 * id, then loads that schedule's notification groups. GetReportSchedule turns that result, or
 * null, into a ReportScheduleModel with defaults, and UpdateScheduleWithNoRestrictions saves a
 * schedule with its groups.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Scheduling;

namespace TalleRex.Core.WebPortal.Server.Services
{
    public class ScheduleService
    {
        private IProxyProvider Proxies { get; set; }

        public ScheduleService(IProxyProvider proxies)
        {
            Proxies = proxies;
        }

        /// <summary>
        /// A null scheduleInfo yields a disabled model with id 0, the current local time, month day
        /// 0, a daily schedule on Monday and no notification groups; EnableSchedule is simply
        /// whether a schedule exists.
        /// </summary>
        public ReportScheduleModel GetReportSchedule(ScheduleInfo scheduleInfo)
        {
            // Enum.Parse matches ScheduleTypeId by name, case-sensitively, so a type id that names
            // no ScheduleTypeUi member throws; WeekDays is cast across enums by its numeric value.
            ReportScheduleModel scheduleModel = new()
            {
                ScheduleId = scheduleInfo?.ScheduleId ?? 0,
                EnableSchedule = scheduleInfo != null,
                StartTime = scheduleInfo?.StartTime ?? DateTimeOffset.Now,
                MonthDay = scheduleInfo?.MonthDay ?? 0,
                ScheduleType = (ScheduleTypeUi)Enum.Parse(typeof(ScheduleTypeUi),
                    scheduleInfo?.ScheduleTypeId ?? ScheduleType.Daily.ToString()),
                WeekDay =
                    (ScheduleWeekDaysUi?)scheduleInfo?.WeekDays ??
                    ScheduleWeekDaysUi.Monday
            };
            scheduleModel.NotificationGroupIds = scheduleInfo?.NotificationGroupIds ?? Array.Empty<int>();
            return scheduleModel;
        }

        public async Task<ScheduleInfo> GetSchedule(int orgItemId, int packageId, 
            string scheduleTaskIdParameter, string organizationIdParameter)
        {
            // The returned DataSet is read as schedules in Tables[0] and their parameters in
            // Tables[1]; Field<int> throws on a DBNull in any int column.
            var schedulesResult = await Proxies.Scheduler.GetSchedulesAsync(packageId);
            var schedulesTable = schedulesResult.Tables[0]
                .AsEnumerable()
                .Select(r => new ScheduleInfo
                {
                    ScheduleId = r.Field<int>("ScheduleID"),
                    TaskId = r.Field<string>("TaskID"),
                    ScheduleTypeId = r.Field<string>("ScheduleTypeID"),
                    FromTime = r.Field<DateTimeOffset>("FromTime"),
                    ToTime = r.Field<DateTimeOffset>("ToTime"),
                    StartTime = r.Field<DateTimeOffset>("StartTime"),
                    MonthDay = r.Field<int>("MonthDay"),
                    WeekDays = (ScheduleWeekDays)r.Field<int>("WeekDays"),
                    Interval = r.Field<int>("Interval"),
                    MaxExecutionTime = r.Field<int>("MaxExecutionTime")
                })
                .Where(s => s.TaskId == scheduleTaskIdParameter)
                .Where(s => s.ScheduleTypeId.ToLower() != "onetime")
                .ToList();

            // This is a deferred query, so the loop below re-runs it over Tables[1] for each
            // schedule, keeping only rows of schedules that passed the filters.
            var parametersTable = schedulesResult.Tables[1]
                .AsEnumerable()
                .Select(r => new
                {
                    ScheduleId = r.Field<int>("ScheduleID"),
                    ParameterId = r.Field<string>("ParameterId"),
                    ParameterValue = r.Field<string>("ParameterValue")
                })
                .Where(p => schedulesTable.Any(s => s.ScheduleId == p.ScheduleId));

            foreach (var schedule in schedulesTable)
                schedule.Parameters = parametersTable.Where(p => p.ScheduleId == schedule.ScheduleId)
                    .Select(p => new ScheduleTaskParameterInfo
                    {
                        ParameterId = p.ParameterId,
                        ParameterValue = p.ParameterValue
                    }).ToArray();

            // The organization id is compared as invariant-culture text, e.g. orgItemId 42 must
            // equal "42"; the first match wins, and with no match null is returned without
            // fetching notification groups.
            var scheduleInfo = schedulesTable.FirstOrDefault(s =>
                s.Parameters.Any(p => p.ParameterId == organizationIdParameter &&
                                      p.ParameterValue == orgItemId.ToString(CultureInfo.InvariantCulture)));
            if (scheduleInfo != null)
            {
                var result  = await Proxies.Scheduler.GetScheduleNotificationGroupsAsync(scheduleInfo.ScheduleId);
                scheduleInfo.NotificationGroupIds = result;
            }
            return scheduleInfo;
        }

        public async Task UpdateScheduleWithNoRestrictions(ScheduleInfo schedule)
        {
            // The schedule is updated before its notification groups are replaced under its
            // ScheduleId.
            await Proxies.Scheduler.UpdateScheduleWithNoRestrictionsAsync(schedule);
            await Proxies.Scheduler.SetScheduleNotificationGroupsAsync(schedule.ScheduleId, schedule.NotificationGroupIds);
        }
    }
}
