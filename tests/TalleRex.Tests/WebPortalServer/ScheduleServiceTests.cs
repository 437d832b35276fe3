using System.Data;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Scheduling;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The report schedules of an organization: the one found among a package's schedules, and the
/// editor's model for it.
/// </summary>
public class ScheduleServiceTests
{
	private static ScheduleService Service(params (int Id, string Task, string Type, string OrgId)[] schedules)
	{
		var data = new DataSet();
		var table = data.Tables.Add();
		table.Columns.Add("ScheduleID", typeof(int));
		table.Columns.Add("TaskID", typeof(string));
		table.Columns.Add("ScheduleTypeID", typeof(string));
		foreach (var name in new[] { "FromTime", "ToTime", "StartTime" })
			table.Columns.Add(name, typeof(DateTimeOffset));
		foreach (var name in new[] { "MonthDay", "WeekDays", "Interval", "MaxExecutionTime" })
			table.Columns.Add(name, typeof(int));
		var parameters = data.Tables.Add();
		parameters.Columns.Add("ScheduleID", typeof(int));
		parameters.Columns.Add("ParameterId", typeof(string));
		parameters.Columns.Add("ParameterValue", typeof(string));
		foreach (var (id, task, type, orgId) in schedules)
		{
			table.Rows.Add(id, task, type, DateTimeOffset.MinValue, DateTimeOffset.MinValue, DateTimeOffset.MinValue, 3, (int)ScheduleWeekDays.Friday, 0, 0);
			parameters.Rows.Add(id, "ORG_ID", orgId);
		}

		// Answers the scheduler calls from the in-memory set of schedules; every other call is not expected.
		var scheduler = new esScheduler(Make<ISchedulerController>((name, args) => name switch
		{
			nameof(ISchedulerController.GetSchedules) => data,
			nameof(ISchedulerController.GetScheduleNotificationGroups) => Task.FromResult(new[] { (int)args![0]! * 10 }),
			_ => throw new NotSupportedException(name)
		}), new SecurityContext());
		var proxies = Proxies(("Scheduler", scheduler));
		return new ScheduleService(proxies);
	}

	[Fact]
	public async Task The_organization_schedule_is_the_first_recurring_one_of_the_task_that_names_the_org()
	{
		var service = Service(
			(1, "OTHER_TASK", "Weekly", "40"),
			(2, "REPORT", "OneTime", "40"),
			(3, "REPORT", "Weekly", "41"),
			(4, "REPORT", "Monthly", "40"),
			(5, "REPORT", "Daily", "40"));

		var schedule = await service.GetSchedule(40, 12, "REPORT", "ORG_ID");

		Assert.Equal(4, schedule.ScheduleId);
		Assert.Equal("40", schedule.Parameters.Single().ParameterValue);
		Assert.Equal([40], schedule.NotificationGroupIds);
		Assert.Null(await service.GetSchedule(42, 12, "REPORT", "ORG_ID"));
	}

	[Fact]
	public void The_editor_model_carries_the_schedule_or_a_disabled_daily_default()
	{
		var model = Service().GetReportSchedule(new ScheduleInfo { ScheduleId = 4, ScheduleTypeId = "Weekly", WeekDays = ScheduleWeekDays.Friday, MonthDay = 3, NotificationGroupIds = [7] });
		Assert.True(model.EnableSchedule);
		Assert.Equal(ScheduleTypeUi.Weekly, model.ScheduleType);
		Assert.Equal(ScheduleWeekDaysUi.Friday, model.WeekDay);
		Assert.Equal([7], model.NotificationGroupIds);

		var none = Service().GetReportSchedule(null);
		Assert.False(none.EnableSchedule);
		Assert.Equal(0, none.ScheduleId);
		Assert.Equal(ScheduleTypeUi.Daily, none.ScheduleType);
		Assert.Equal(ScheduleWeekDaysUi.Monday, none.WeekDay);
		Assert.Empty(none.NotificationGroupIds);
	}
}
