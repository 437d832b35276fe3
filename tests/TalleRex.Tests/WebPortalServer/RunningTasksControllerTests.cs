using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using NodaTime;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Shared.Tasks;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Running tasks as the page shows them: a task name with no text of its own shows as it is, the
/// title names the item in quotes when there is one, the status is matched by name, the duration
/// runs from the start to the clock's now and a log record's time from the task's start; a task
/// that is gone reads as completed.
/// </summary>
public class RunningTasksControllerTests
{
	private class NoTexts : IStringLocalizer<RunningTasksController>
	{
		public LocalizedString this[string name] => new(name, name, resourceNotFound: true);
		public LocalizedString this[string name, params object[] arguments] => this[name];
		public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) => [];
	}

	[Fact]
	public async Task Tasks_are_titled_by_item_timed_from_their_start_and_a_gone_task_is_completed()
	{
		var start = new DateTime(2026, 3, 2, 10, 0, 0, DateTimeKind.Utc);
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", admin)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetUserTasks", new List<BackgroundTask>
			{
				new() { TaskId = "t1", Source = "EXCHANGE", TaskName = "CREATE_MAILBOX", ItemName = "box", StartDate = start, Status = BackgroundTaskStatus.WaitingForResources, Severity = 2 },
				new() { TaskId = "t2", Source = "SPACE", TaskName = "BACKUP", ItemName = " ", StartDate = start, Status = BackgroundTaskStatus.Running },
			});
		fakes.Table["GetTaskWithLogRecordsNextBySeverityList"] = args => (string)args[0] == "t1"
			? new BackgroundTaskTinyView { TaskId = "t1", StartDate = start, Status = BackgroundTaskStatus.Running, Log = [new() { LogId = 3, Date = start.AddSeconds(75), Severity = 1 }] }
			: null!;
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(admin, PeerPermContext.Admin)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		var now = Instant.FromDateTimeUtc(start.AddDays(1).AddHours(2).AddMinutes(3).AddSeconds(4));
		var controller = new RunningTasksController(fakes.Provider, authorized, new NoTexts(), peerRoles, new At(now));

		var tasks = await controller.GetTasks(7);

		Assert.Equal(["CREATE_MAILBOX \"box\"", "BACKUP"], tasks.Select(t => t.TaskTitle));
		Assert.Equal([BackgroundTaskStatusUi.WaitingForResources, BackgroundTaskStatusUi.Running], tasks.Select(t => t.Status));
		Assert.Equal(("01.02:03:04", AuditLogSeverityUi.Error), (tasks[0].Duration, tasks[0].Severity));

		var log = await controller.GetTaskLogRecords("t1", 0, [], 10);
		Assert.Equal("00.00:01:15", Assert.Single(log.Log).TimeStr);
		Assert.True((await controller.GetTaskLogRecords("gone", 0, [], 10)).Task.Completed);
	}

	[Fact]
	public async Task Viewing_running_tasks_is_not_enough_to_pause_the_scheduled_ones()
	{
		var peer = new UserInfo { UserId = 20, Username = "peer", IsPeer = true, OwnerId = 9, PeerRoleId = 6 };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", peer)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetPeerRoleModules", new List<PeerRoleModule> { new() { PeerRoleId = 6, Page = "RunningTasks", Control = "view", AccessType = 1 } });
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(peer, PeerPermContext.Admin)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		var controller = new RunningTasksController(fakes.Provider, authorized, new NoTexts(), peerRoles, new At(default));

		await Assert.ThrowsAsync<ForbiddenAccessException>(controller.PauseScheduledTasksTasks);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "PauseAllActiveScheduledTasks");
	}
}
