using System.Data;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Controllers.EnterpriseStorage;
using TalleRex.EnterpriseServer.Base.Scheduling;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The cloud folders report of an organization is saved as a schedule of the package that names the
/// organization and carries the report's choices, and the schedule saved is read back as the same
/// report; a one-time report removes its schedule after it runs.
/// </summary>
public class EnterpriseStorageFoldersControllerTests
{
	// The package's schedules as the Enterprise Server lists them: one table of schedules, one of their parameters.
	private static DataSet Listed(int scheduleId, ScheduleInfo schedule)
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
		table.Rows.Add(scheduleId, schedule.TaskId, schedule.ScheduleTypeId, schedule.FromTime, schedule.ToTime, schedule.StartTime,
			schedule.MonthDay, (int)schedule.WeekDays, schedule.Interval, schedule.MaxExecutionTime);
		var parameters = data.Tables.Add();
		parameters.Columns.Add("ScheduleID", typeof(int));
		parameters.Columns.Add("ParameterId", typeof(string));
		parameters.Columns.Add("ParameterValue", typeof(string));
		foreach (var parameter in schedule.Parameters)
			parameters.Rows.Add(scheduleId, parameter.ParameterId, parameter.ParameterValue);
		return data;
	}

	[Fact]
	public async Task A_saved_report_schedule_reads_back_as_the_report_and_a_one_time_report_removes_itself()
	{
		var fakes = new OrganizationServiceFakes().On("GetScheduleNotificationGroups", new[] { 5 });
		var controller = new EnterpriseStorageFoldersController(fakes.Provider, null!, null!);
		var start = new DateTimeOffset(2026, 3, 2, 8, 0, 0, TimeSpan.Zero);

		// A new weekly report is added as a recurring schedule of the package.
		await controller.SaveScheduleCloudFolderReport(40, 12, new CloudFolderReportModel
		{
			EnableSchedule = true, ScheduleType = ScheduleTypeUi.Weekly, WeekDay = ScheduleWeekDaysUi.Friday, MonthDay = 3,
			StartTime = start, Email = "ops@example.test", IncludeSharedFolders = false, NotificationGroupIds = [5],
		});
		var saved = (ScheduleInfo)fakes.ArgsOf("AddScheduleWithNoRestrictions")[0];
		Assert.Equal((12, "Weekly", ScheduleWeekDays.Friday), (saved.PackageId, saved.ScheduleTypeId, saved.WeekDays));
		Assert.Equal(bool.FalseString, saved.Parameters.Single(p => p.ParameterId == ScheduleTaskParamters.CloudReportTask.RemoveScheduleAfterExecutionParameter).ParameterValue);

		// Read back for the organization it names: the same report, enabled, with the schedule's groups.
		fakes.On("GetSchedules", Listed(9, saved));
		var read = await controller.GetCloudFolderReportScheduleTask(40, 12);
		Assert.Equal((9, true, ScheduleTypeUi.Weekly, ScheduleWeekDaysUi.Friday, 3, start), (read.ScheduleId, read.EnableSchedule, read.ScheduleType, read.WeekDay, read.MonthDay, read.StartTime));
		Assert.Equal(("ops@example.test", false, true), (read.Email, read.IncludeSharedFolders, read.IncludePersonalFolders));
		Assert.Equal([5], read.NotificationGroupIds);
		// Another organization of the package has no report.
		Assert.False((await controller.GetCloudFolderReportScheduleTask(41, 12)).EnableSchedule);

		// The saved schedule is updated in place, and switched off it is deleted.
		await controller.SaveScheduleCloudFolderReport(40, 12, new CloudFolderReportModel { ScheduleId = 9, EnableSchedule = true, NotificationGroupIds = [6] });
		Assert.Equal(9, ((ScheduleInfo)fakes.ArgsOf("UpdateScheduleWithNoRestrictions")[0]).ScheduleId);
		Assert.Equal(new object[] { 9, new[] { 6 } }, fakes.ArgsOf("SetScheduleNotificationGroups"));
		await controller.SaveScheduleCloudFolderReport(40, 12, new CloudFolderReportModel { ScheduleId = 9 });
		Assert.Equal(9, fakes.ArgsOf("DeleteScheduleWithNoRestrictions")[0]);

		// Sent now: a one-time schedule that removes itself after it runs.
		fakes.Calls.Clear();
		await controller.SendCloudFolderReport(40, 12, new CloudFolderReportModel { ScheduleType = ScheduleTypeUi.Weekly });
		var once = (ScheduleInfo)fakes.ArgsOf("AddScheduleWithNoRestrictions")[0];
		Assert.Equal("OneTime", once.ScheduleTypeId);
		Assert.Equal(bool.TrueString, once.Parameters.Single(p => p.ParameterId == ScheduleTaskParamters.CloudReportTask.RemoveScheduleAfterExecutionParameter).ParameterValue);
	}
}
