using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Scheduled tasks: viewing and exporting need any access, starting needs edit access; the export
/// asks for the e-mail column by the schedule parameter it is kept in and for the schedule type
/// without spaces, and a start result the Enterprise Server does not name comes back as unknown.
/// </summary>
public class ScheduledTasksControllerTests
{
	// A peer whose role 6 may only view scheduled tasks, or the master administrator.
	private static (ScheduledTasksController, OrganizationServiceFakes) Controller(bool peer)
	{
		var user = peer
			? new UserInfo { UserId = 20, Username = "peer", IsPeer = true, OwnerId = 9, PeerRoleId = 6 }
			: new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", user)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetPeerRoleModules", new List<PeerRoleModule> { new() { PeerRoleId = 6, Page = "ScheduledTasks", Control = "", AccessType = 1 } })
			.On("ExportScheduledTasks", new byte[] { 1 });
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Admin)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		return (new ScheduledTasksController(fakes.Provider, authorized, peerRoles), fakes);
	}

	private static async Task<(object Column, object Value)> Export(string column, string value)
	{
		var (controller, fakes) = Controller(peer: true);
		await controller.ExportScheduledTasks(new ScheduledTaskTablePagedFilter { FilterColumn = column, FilterValue = value },
			ScheduledTaskEnabledState.All, ScheduledTaskResultState.All);
		var args = fakes.ArgsOf("ExportScheduledTasks");
		return (args[2], args[3]);
	}

	[Fact]
	public async Task Export_columns_are_rewritten_starting_needs_edit_access_and_unknown_results_read_as_unknown()
	{
		// The e-mail is filtered in the schedule parameters; a schedule type is given without spaces.
		Assert.Equal(("SP.ParameterValue", "a@b.example"), await Export(nameof(ScheduledTaskRow.EmailForSend), "a@b.example"));
		Assert.Equal((nameof(ScheduledTaskRow.ScheduleTypeId), "OneTime"), await Export(nameof(ScheduledTaskRow.ScheduleTypeId), "One Time"));
		Assert.Equal(("ScheduleName", "One Time"), await Export("ScheduleName", "One Time"));

		// Viewing is not enough to start a schedule.
		var (viewer, viewerFakes) = Controller(peer: true);
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => viewer.StartSchedule(4));
		Assert.DoesNotContain(viewerFakes.Calls, c => c.Name == "StartSchedule");

		var (admin, adminFakes) = Controller(peer: false);
		adminFakes.On("StartSchedule", -2);
		Assert.Equal(ScheduleActionResultUi.AlreadyRunning, await admin.StartSchedule(4));
		adminFakes.On("StopSchedule", 7);
		Assert.Equal(ScheduleActionResultUi.Unknown, await admin.StopSchedule(4));
	}

	[Fact]
	public async Task A_polled_schedule_back_to_planned_reads_as_idle_as_its_own_status_does()
	{
		// The page reloads its table once a watched schedule reads as idle.
		var (controller, fakes) = Controller(peer: true);
		fakes.On("GetSchedulesStatuses", new Dictionary<int, TalleRex.EnterpriseServer.Base.Scheduling.ScheduleStatus> { [4] = TalleRex.EnterpriseServer.Base.Scheduling.ScheduleStatus.Planned });
		fakes.On("GetScheduleStatus", TalleRex.EnterpriseServer.Base.Scheduling.ScheduleStatus.Planned);

		Assert.Equal(ScheduleStatusUi.Idle, (await controller.GetScheduleStatuses([4]))[4]);
		Assert.Equal(ScheduleStatusUi.Idle, await controller.GetScheduleStatus(4));
	}

	[Fact]
	public async Task A_one_time_schedule_opened_for_editing_keeps_its_stored_date()
	{
		// The edit page shows the run's date and saves it back with the chosen time, so it must not read as today.
		var (controller, fakes) = Controller(peer: false);
		fakes.On("GetSchedule", new TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo
		{
			ScheduleId = 4, ScheduleType = TalleRex.EnterpriseServer.Base.Scheduling.ScheduleType.Once, StartTime = new DateTimeOffset(2030, 5, 17, 9, 30, 0, TimeSpan.Zero)
		});

		Assert.Equal(new DateTime(2030, 5, 17, 9, 30, 0), (await controller.GetScheduledTask(4)).StartDate);
	}
}
