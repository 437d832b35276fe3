using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Tests.EnterpriseServer;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Settings → Update dashboard through UpdateDashboardController, the es client and the scheduler, user and system
/// services on SQLite: the update schedule with its servers and notification e-mails, and maintenance mode.
/// </summary>
public class UpdateDashboardControllerTests
{
	[Fact]
	public async Task A_saved_schedule_and_maintenance_mode_read_back()
	{
		using var db = new EsDatabase();
		// The administrator's own space, which the dashboard's schedule belongs to (space 1).
		using (var seed = db.Scope())
		{
			var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
			context.Packages.Add(new PackagesEntity { UserID = 1, PackageName = "System", StatusID = 1 });
			context.SaveChanges();
		}
		int id;
		using (var scope = db.Scope(1, UserRole.Administrator))
		{
			var controller = NewController(scope.ServiceProvider);
			var schedule = await controller.GetSchedule();
			Assert.Equal(0, schedule!.ScheduleId);
			schedule.ScheduleTypeId = ScheduleTypeUi.Weekly;
			schedule.WeekMonthDay = 3;
			schedule.Servers = [1, 2];
			schedule.Emails = "ops@example.test";
			schedule.StartTime = new DateTime(2026, 1, 1, 23, 59, 0);
			id = await controller.CreateOrUpdateSchedule(schedule);
			Assert.True(id > 0);
			await controller.EnableMaintenanceMode();
		}

		using (var scope = db.Scope(1, UserRole.Administrator))
		{
			var controller = NewController(scope.ServiceProvider);
			var schedule = await controller.GetSchedule();
			Assert.Equal((id, ScheduleTypeUi.Weekly, 3), (schedule!.ScheduleId, schedule.ScheduleTypeId, schedule.WeekMonthDay));
			Assert.Equal(new[] { 1, 2 }, schedule.Servers);
			Assert.Equal("ops@example.test", schedule.Emails);
			Assert.Equal((23, 59), (schedule.StartTime.Hour, schedule.StartTime.Minute));
			Assert.Equal(MaintenanceModeUi.On, await controller.GetMaintenanceMode());

			// Saved again under its id, the schedule is updated, not added; the mode is switched off.
			schedule.ScheduleTypeId = ScheduleTypeUi.Monthly;
			schedule.WeekMonthDay = 15;
			Assert.Equal(id, await controller.CreateOrUpdateSchedule(schedule));
			await controller.DisableMaintenanceMode();
			var updated = await controller.GetSchedule();
			Assert.Equal((id, ScheduleTypeUi.Monthly, 15), (updated!.ScheduleId, updated.ScheduleTypeId, updated.WeekMonthDay));
			Assert.Equal(MaintenanceModeUi.Off, await controller.GetMaintenanceMode());
		}
	}

	private static UpdateDashboardController NewController(IServiceProvider services) =>
		new(new ProxyProvider(new HttpContextAccessor(), services), null!);
}
