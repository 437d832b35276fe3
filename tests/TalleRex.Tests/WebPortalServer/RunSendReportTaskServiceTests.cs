using System.Data;
using TalleRex.Core.WebPortal.Dto.Organizations.Shared;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Shared;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's report task: "send now" queues a one-time schedule to the typed address that
/// removes itself, saving a new schedule adds it and gives its notification groups the new id.
/// </summary>
public class RunSendReportTaskServiceTests
{
	private static Dictionary<string, string> Parameters(ScheduleInfo schedule) =>
		schedule.Parameters.ToDictionary(p => p.ParameterId, p => p.ParameterValue);

	[Fact]
	public async Task Send_now_queues_a_self_removing_one_time_schedule_and_a_new_schedule_is_added_under_its_new_id()
	{
		var fakes = new OrganizationServiceFakes().On("AddScheduleWithNoRestrictions", 41);
		var service = new RunSendReportTaskService(fakes.Provider);
		var model = new RunSendReportTaskUiModel
		{
			OrganizationId = "contoso", OrganizationPackageId = 7, Mail = "now@contoso.test", MailForSchedule = "weekly@contoso.test",
			NotificationGroupIds = [3], Schedule = ScheduleTypeUi.Weekly,
		};

		// Send now: one-time, to the typed address, removed after it ran; its groups go to the new schedule.
		await service.SendNow(model, "SEND_REPORT", "Report");
		var sent = (ScheduleInfo)fakes.ArgsOf("AddScheduleWithNoRestrictions")[0];
		Assert.Equal(("OneTime", 7, "Report: contoso"), (sent.ScheduleTypeId, sent.PackageId, sent.ScheduleName));
		Assert.Equal(new Dictionary<string, string> { ["EMAIL"] = "now@contoso.test", ["ORGANIZATION_ID"] = "contoso", ["REMOVE_SCHEDULE_AFTER_EXECUTION"] = "true" }, Parameters(sent));
		Assert.Equal(new object[] { 41, new[] { 3 } }, fakes.ArgsOf("SetScheduleNotificationGroups"));

		// Save: a schedule with no id yet is added, kept, and its groups set under the new id.
		fakes.Calls.Clear();
		await service.SaveSchedule(model, "SEND_REPORT", "Report");
		var saved = (ScheduleInfo)fakes.ArgsOf("AddScheduleWithNoRestrictions")[0];
		Assert.Equal(("Weekly", "weekly@contoso.test", "false"), (saved.ScheduleTypeId, Parameters(saved)["EMAIL"], Parameters(saved)["REMOVE_SCHEDULE_AFTER_EXECUTION"]));
		Assert.Equal("41", model.ScheduleId);
		Assert.Equal(41, fakes.ArgsOf("SetScheduleNotificationGroups")[0]);

		// A refused one-time schedule is an error.
		fakes.On("AddScheduleWithNoRestrictions", -700);
		await Assert.ThrowsAsync<ApiException>(() => service.SendNow(model, "SEND_REPORT", "Report"));
	}

	[Fact]
	public async Task The_organizations_stored_schedule_shows_with_the_type_it_was_stored_with()
	{
		var schedules = new DataTable();
		foreach (var (name, type) in new[] { ("ScheduleID", typeof(int)), ("TaskID", typeof(string)), ("ScheduleTypeID", typeof(string)), ("FromTime", typeof(DateTimeOffset)), ("ToTime", typeof(DateTimeOffset)),
			("StartTime", typeof(DateTimeOffset)), ("MonthDay", typeof(int)), ("WeekDays", typeof(int)), ("Interval", typeof(int)), ("MaxExecutionTime", typeof(int)) })
			schedules.Columns.Add(name, type);
		schedules.Rows.Add(9, "SEND_REPORT", "Monthly", DateTimeOffset.Now, DateTimeOffset.Now, DateTimeOffset.Now, 15, 1, 0, 3600);
		var parameters = new DataTable();
		parameters.Columns.Add("ScheduleID", typeof(int));
		parameters.Columns.Add("ParameterId", typeof(string));
		parameters.Columns.Add("ParameterValue", typeof(string));
		parameters.Rows.Add(9, "ORGANIZATION_ID", "contoso");
		var data = new DataSet();
		data.Tables.Add(schedules);
		data.Tables.Add(parameters);
		var fakes = new OrganizationServiceFakes().On("GetSchedules", data).On("GetOrganization", new Organization { OrganizationId = "contoso", PackageId = 7 });

		var model = await new RunSendReportTaskService(fakes.Provider).GetModel(null, 5, 7, "SEND_REPORT");

		// The schedule is read from its stored ScheduleTypeID, so its monthly day shows.
		Assert.Equal(("9", ScheduleTypeUi.Monthly, true, 15), (model.ScheduleId, model.Schedule, model.MonthlyVisible, model.MonthDay));
	}
}
