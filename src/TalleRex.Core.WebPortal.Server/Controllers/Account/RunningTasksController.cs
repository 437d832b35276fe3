/*
 * Exposes HTTP endpoints that let a signed-in portal user list background tasks, page through a
 * task's log, and stop, pause, resume or restart tasks. Every action hands its work to the task
 * proxy on Proxies. The task listing and log-reading actions first resolve the current user and
 * require some access other than None on the running-tasks permission. The bulk pause of scheduled
 * tasks requires Edit access instead. Proxy results are turned into UI objects: task names are
 * localized, durations are measured against the injected clock, and log times are shown as offsets
 * from the task start.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Dto.Shared.Tasks;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
	/// <summary>
	/// The [controller] token resolves to RunningTasks, so each action answers POST at
	/// api/Account/RunningTasks/{action} and needs an authenticated caller.
	/// </summary>
	[ApiController]
	[Route("api/Account/[controller]/[action]")]
	[Authorize]
	public class RunningTasksController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IStringLocalizer<RunningTasksController> loc, PeerRoleService peerRoleService, NodaTime.IClock clock) : ControllerBaseExt(proxies, authorizedUser), IRunningTasksController
	{
		/// <summary>
		/// Every Duration value is computed from this clock's current instant rather than from the
		/// system time.
		/// </summary>
		private readonly NodaTime.IClock _clock = clock;
		private readonly IStringLocalizer<RunningTasksController> _loc = loc;
		private readonly PeerRoleService _peerRoleService = peerRoleService;

		[HttpPost]
		public async Task<BackgroundTaskUi[]> GetTasks(int userId)
		{
			var user = await AuthorizedUser.GetUser();
			var permAccess = await _peerRoleService.GetPermAccess(user, PeerPerm.TasksRunningView);
			if (permAccess == RoleAccessTypeUi.None)
				throw new ForbiddenAccessException(PeerPerm.TasksRunningView);

			// The task list is fetched for the userId sent in the request, not for the user
			// resolved above.
			var tasks = await Proxies.Tasks.GetUserTasksAsync(userId);
			var result = tasks.Select(MapTaskToBackgroundTaskUi).ToArray();
			return result;
		}

		[HttpPost]
		public async Task<BackgroundTaskUi[]> GetActiveScheduledTasks()
		{
			var user = await AuthorizedUser.GetUser();
			var permAccess = await _peerRoleService.GetPermAccess(user, PeerPerm.TasksRunningView);
			if (permAccess == RoleAccessTypeUi.None)
				throw new ForbiddenAccessException(PeerPerm.TasksRunningView);

			var tasks = await Proxies.Tasks.GetActivePauseableScheduledTasksAsync();
			var result = tasks.Select(MapTaskToBackgroundTaskUi).ToArray();
			return result;
		}

		[HttpPost]
		public async Task PauseScheduledTasksTasks()
		{
			var user = await AuthorizedUser.GetUser();
			// HasPerm with Edit is a stricter check than the None comparison used by the read
			// actions.
			if (!await _peerRoleService.HasPerm(user, PeerPerm.TasksRunningView, RoleAccessTypeUi.Edit))
				throw new ForbiddenAccessException(PeerPerm.TasksRunningView);

			await Proxies.Tasks.PauseAllActiveScheduledTasksAsync();
		}

		[HttpPost]
		public async Task<BackgroundTaskAndLogRecordsUi> GetTaskLogRecords(string taskId, int lastLogId, int[] severityList, int pageSize)
		{
			var user = await AuthorizedUser.GetUser();
			var permAccess = await _peerRoleService.GetPermAccess(user, PeerPerm.TasksRunningView);
			if (permAccess == RoleAccessTypeUi.None)
				throw new ForbiddenAccessException(PeerPerm.TasksRunningView);

			var task = await Proxies.Tasks.GetTaskWithLogRecordsNextBySeverityListAsync(taskId, lastLogId, severityList, pageSize);
			// Task = { Completed = true } is a nested initializer. It sets Completed on the Task
			// object the DTO already holds, so it depends on BackgroundTaskAndLogRecordsUi
			// creating that object. Log keeps its default value.
			if (task == null)
			{
				return new BackgroundTaskAndLogRecordsUi
				{
					Task = { Completed = true }
				};
			}
			
			var taskUi = MapTaskToBackgroundTaskUi(task);
			// Log times are passed relative to the task's own StartDate, so the first record can
			// show something like 00:00:02 rather than a clock time.
			var logUi = task.Log.Select(r => MapLogToBackgroundTaskLogRecordUi(r, task.StartDate)).ToArray();

			var result = new BackgroundTaskAndLogRecordsUi
			{
				Task = taskUi,
				Log = logUi,
			};
			return result;
		}

		[HttpPost]
		public async Task<BackgroundTaskAndLogRecordsUi> GetTaskOldLogRecords(string taskId, int lastLogId, int[] severityList, int pageSize)
		{
			var user = await AuthorizedUser.GetUser();
			var permAccess = await _peerRoleService.GetPermAccess(user, PeerPerm.TasksRunningView);
			if (permAccess == RoleAccessTypeUi.None)
				throw new ForbiddenAccessException(PeerPerm.TasksRunningView);

			// This is the same as GetTaskLogRecords, except that it calls the proxy's Old variant
			// with identical arguments.
			var task = await Proxies.Tasks.GetTaskWithLogRecordsOldBySeverityListAsync(taskId, lastLogId, severityList, pageSize);
			if (task == null)
			{
				return new BackgroundTaskAndLogRecordsUi
				{
					Task = { Completed = true }
				};
			}
			
			var taskUi = MapTaskToBackgroundTaskUi(task);
			var logUi = task.Log.Select(r => MapLogToBackgroundTaskLogRecordUi(r, task.StartDate)).ToArray();

			var result = new BackgroundTaskAndLogRecordsUi
			{
				Task = taskUi,
				Log = logUi,
			};
			return result;
		}

		[HttpPost]
		public async Task StopTask(string taskId)
		{
			await Proxies.Tasks.StopTaskAsync(taskId);
		}

		[HttpPost]
		public async Task PauseTask(string taskId)
		{
			await Proxies.Tasks.PauseTaskAsync(taskId);
		}

		[HttpPost]
		public async Task ResumeTask(string taskId)
		{
			await Proxies.Tasks.ResumeTaskAsync(taskId);
		}

		/// <summary>
		/// The whole id array goes to the proxy in a single call instead of one StopTaskAsync call
		/// per id.
		/// </summary>
		[HttpPost]
		public async Task StopTasks(string[] taskIds)
		{
			await Proxies.Tasks.StopTasksAsync(taskIds);
		}

		[HttpPost]
		public async Task RestartTasks(string[] taskIds)
		{
			await Proxies.Tasks.RestartTasksAsync(taskIds);
		}

		/// <summary>
		/// This overload is for the lighter list view and leaves ScheduleId and PauseAble unset.
		/// The BackgroundTask overload below is otherwise identical.
		/// </summary>
		private BackgroundTaskUi MapTaskToBackgroundTaskUi(BackgroundTaskTinyView task)
		{
			// The key joins source and name. For example, Source "Server" and TaskName "Backup"
			// give "AuditLogTask.Server_Backup". If no resource is found, the raw TaskName is
			// used.
			var taskNameResult = _loc["AuditLogTask." + task.Source + "_" + task.TaskName];
			string taskName = taskNameResult.ResourceNotFound ? task.TaskName : taskNameResult;
			// TaskTitle appends the quoted item: "Backup" with ItemName site1 becomes Backup
			// "site1". Status is mapped by member name, so Enum.Parse throws unless
			// BackgroundTaskStatusUi has every name. Severity is cast by number. The "G" invariant
			// format produces MM/dd/yyyy HH:mm:ss.
			return new BackgroundTaskUi
			{
				TaskId = task.TaskId,
				TaskName = taskName,
				TaskTitle = (string.IsNullOrWhiteSpace(task.ItemName) ? taskName : taskName + " \"" + task.ItemName + "\""),
				ItemName = task.ItemName,
				StartDate = task.StartDate.ToString("G", System.Globalization.CultureInfo.InvariantCulture),
				Duration = string.Format(new DurationFormatter(), "{0}", _clock.GetCurrentInstant().ToDateTimeOffset().Subtract(task.StartDate)),
				IndicatorCurrent = task.IndicatorCurrent,
				IndicatorMaximum = task.IndicatorMaximum,
				Status = Enum.Parse<BackgroundTaskStatusUi>(Enum.GetName(task.Status)!),
				Completed = task.Completed,
				Severity = (AuditLogSeverityUi)task.Severity,
			};
		}

		/// <summary>
		/// Duration subtracts a DateTime from a DateTimeOffset through the implicit conversion,
		/// which reads an Unspecified or Local StartDate with the server's local offset.
		/// </summary>
		private BackgroundTaskUi MapTaskToBackgroundTaskUi(BackgroundTask task)
		{
			var taskNameResult = _loc["AuditLogTask." + task.Source + "_" + task.TaskName];
			string taskName = taskNameResult.ResourceNotFound ? task.TaskName : taskNameResult;
			return new BackgroundTaskUi
			{
				TaskId = task.TaskId,
				TaskName = taskName,
				TaskTitle = (string.IsNullOrWhiteSpace(task.ItemName) ? taskName : taskName + " \"" + task.ItemName + "\""),
				ItemName = task.ItemName,
				StartDate = task.StartDate.ToString("G", System.Globalization.CultureInfo.InvariantCulture),
				Duration = string.Format(new DurationFormatter(), "{0}", _clock.GetCurrentInstant().ToDateTimeOffset().Subtract(task.StartDate)),
				IndicatorCurrent = task.IndicatorCurrent,
				IndicatorMaximum = task.IndicatorMaximum,
				Status = Enum.Parse<BackgroundTaskStatusUi>(Enum.GetName(task.Status)!),
				Completed = task.Completed,
				Severity = (AuditLogSeverityUi)task.Severity,
				ScheduleId = task.ScheduleId,
				PauseAble = task.PauseAble,
			};
		}

		/// <summary>
		/// Plain DateTime subtraction ignores Kind. A record at 10:02:30 on a task started at
		/// 10:00:00 gives a TimeSpan of 00:02:30 before DurationFormatter renders it.
		/// </summary>
		private static BackgroundTaskLogRecordUi MapLogToBackgroundTaskLogRecordUi(BackgroundTaskLogTinyView log, DateTime taskStartDate)
		{
			return new BackgroundTaskLogRecordUi
			{
				LogId = log.LogId,
				Severity = (AuditLogSeverityUi)log.Severity,
				Text = log.Text,
				TimeStr = string.Format(new DurationFormatter(), "{0}", log.Date.Subtract(taskStartDate)),
			};
		}
	}
}
