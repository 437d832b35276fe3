using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.Scheduling;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The security groups report schedule: saved as new, updated or deleted by the form's id and
/// switch, and "send now" is a one-time run, removed after it ran, for the organization and address.
/// </summary>
public class SecurityGroupsControllerTests
{
	[Fact]
	public async Task Report_schedules_are_added_updated_or_deleted_and_a_send_now_runs_once()
	{
		var fakes = new OrganizationServiceFakes();
		var controller = new SecurityGroupsController(fakes.Provider, null!, null!);

		await controller.SaveScheduleSecurityGroupsReport(3, 12, new ReportScheduleModel { EnableSchedule = true, Email = "a@contoso.test", ScheduleType = ScheduleTypeUi.Weekly, WeekDay = ScheduleWeekDaysUi.Friday });
		var added = (ScheduleInfo)fakes.ArgsOf("AddScheduleWithNoRestrictions")[0];
		Assert.Equal(("Weekly", ScheduleWeekDays.Friday, 12), (added.ScheduleTypeId, added.WeekDays, added.PackageId));
		Assert.Equal("False", added.Parameters.Single(p => p.ParameterId == "REMOVE_SCHEDULE_AFTER_EXECUTION").ParameterValue);

		await controller.SaveScheduleSecurityGroupsReport(3, 12, new ReportScheduleModel { EnableSchedule = true, ScheduleId = 40, NotificationGroupIds = [2] });
		Assert.Equal(40, ((ScheduleInfo)fakes.ArgsOf("UpdateScheduleWithNoRestrictions")[0]).ScheduleId);
		var groups = fakes.ArgsOf("SetScheduleNotificationGroups");
		Assert.Equal((40, 2), ((int)groups[0], Assert.Single((int[])groups[1])));

		await controller.SaveScheduleSecurityGroupsReport(3, 12, new ReportScheduleModel { EnableSchedule = false, ScheduleId = 40 });
		Assert.Equal(40, fakes.ArgsOf("DeleteScheduleWithNoRestrictions")[0]);

		// Send now: whatever the form says, a one-time run on Monday the 1st, removed after it ran.
		fakes = new OrganizationServiceFakes();
		await new SecurityGroupsController(fakes.Provider, null!, null!).SendSecurityGroupsReport(3, 12,
			new ReportScheduleModel { ScheduleType = ScheduleTypeUi.Monthly, WeekDay = ScheduleWeekDaysUi.Sunday, MonthDay = 20, Email = "a@contoso.test" });
		var once = (ScheduleInfo)fakes.ArgsOf("AddScheduleWithNoRestrictions")[0];
		Assert.Equal(("OneTime", ScheduleWeekDays.Monday, 1), (once.ScheduleTypeId, once.WeekDays, once.MonthDay));
		Assert.True(once.StartTime <= DateTimeOffset.Now);
		Assert.Equal(new Dictionary<string, string> { ["EMAIL"] = "a@contoso.test", ["ORGANIZATION_ID"] = "3", ["REMOVE_SCHEDULE_AFTER_EXECUTION"] = "True" },
			once.Parameters.ToDictionary(p => p.ParameterId, p => p.ParameterValue));
	}
}
