/*
 * Serves the account's scheduled-task API by checking the caller's ScheduledTasks permission where
 * a method asks for it, calling the scheduler proxy, and mapping its DataSets, objects and integer
 * result codes into UI types. Listing, paging, export and batch status lookups reject only callers
 * whose access is Deny, while starting and stopping a schedule needs Edit; the other actions make
 * no permission call of their own. Task type and task names come from localizing the task id
 * against this controller. Add, update, delete and enable calls turn an error result from the
 * scheduler into a thrown API exception.
 */
using System.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account;

[Authorize]
[ApiController]
[Route("api/Account/[controller]/[action]")]
public class ScheduledTasksController(IProxyProvider proxies,
	AuthorizedUserProvider authorizedUser,
	PeerRoleService peerRoleService) : ControllerBaseExt(proxies, authorizedUser), IScheduledTasksController
{
	/// <summary>
	/// The same proxy provider also goes to the base class, which exposes it as Proxies, and most
	/// later methods use that instead.
	/// </summary>
	private readonly IProxyProvider _proxies = proxies;
	private readonly PeerRoleService _peerRoleService = peerRoleService;

	[HttpPost]
	public async Task<ScheduledTaskRow[]> GetAllScheduledTasks(int packageId, bool recursively)
	{
		var ai = await AuthorizedUser.GetUser() ?? throw new UnauthorizedAccessException();
		// Any access level other than Deny passes here, which is a weaker check than the Edit
		// level DemandScheduleRunAccess requires.
		var perm = await _peerRoleService.GetPermAccess(ai, PeerPerm.ScheduledTasks);
		if (perm == RoleAccessTypeUi.Deny)
		{
			throw new ForbiddenAccessException(PeerPerm.ScheduledTasks);
		}

		// Start row 0 with page size int.MaxValue fetches every matching row as a single page, and
		// the nulls leave filter column, filter value and ordering unset.
		var obj = await _proxies.Scheduler.GetSchedulesPagedAsync(packageId, recursively, null, null, null, 0, int.MaxValue, -1, -1);

		// Table 0 of the DataSet holds the total count and table 1 holds the rows, as
		// GetScheduledTasks reads them, so this method uses only the rows.
		var res = obj.Tables[1].AsEnumerable()
			.ToArray(WebMapper.ToScheduledTaskRow);

		foreach (var task in res)
		{
			// Rows without a task id keep whatever TaskType the mapper gave them.
			if (!string.IsNullOrEmpty(task.TaskId))
			{
				task.TaskType = LocalizationHelper.Localize(this, task.TaskId);
			}
		}

		return res;
	}

	[HttpPost]
	public async Task<TablePagedDataUi<ScheduledTaskRow>> GetScheduledTasks(ScheduledTaskTablePagedFilter filter, ScheduledTaskEnabledState enabledState, ScheduledTaskResultState resultState)
	{
		var ai = await AuthorizedUser.GetUser() ?? throw new UnauthorizedAccessException();
		var perm = await _peerRoleService.GetPermAccess(ai, PeerPerm.ScheduledTasks);
		if (perm == RoleAccessTypeUi.Deny)
		{
			throw new ForbiddenAccessException(PeerPerm.ScheduledTasks);
		}

		// A null filter column skips this step. For ScheduleTypeId every space is removed from the
		// value, so "a b" becomes "ab", and a null value stays null.
		if (filter.FilterColumn?.Equals(nameof(ScheduledTaskRow.ScheduleTypeId), StringComparison.InvariantCulture) ?? false)
		{
			filter.FilterValue = filter.FilterValue?.Replace(" ", "");
		}

		// The proxy takes both state filters as plain ints, so these casts pass the enum numbers
		// unchanged.
		var enabledVal = (int)enabledState;
		var resultVal = (int)resultState;

		// StartRow works out the first row from the filter's paging, and PageSize caps how many
		// rows come back.
		var obj = await _proxies.Scheduler.GetSchedulesPagedAsync(
			filter.PackageId,
			filter.Recursively,
			filter.FilterColumn,
			filter.FilterValue,
			filter.OrderBy,
			TablePagedFilterHelper.StartRow(filter),
			filter.PageSize,
			enabledVal,
			resultVal);

		var res = obj.Tables[1].AsEnumerable()
			.ToArray(WebMapper.ToScheduledTaskRow);

		foreach (var task in res)
		{
			if (!string.IsNullOrEmpty(task.TaskId))
			{
				task.TaskType = LocalizationHelper.Localize(this, task.TaskId);
			}
		}

		// The total is the first cell of table 0, cast directly, so that cell must hold a boxed
		// int, and an empty table 0 throws here.
		return new TablePagedDataUi<ScheduledTaskRow>
		{
			Total = (int)obj.Tables[0].Rows[0][0],
			Data = res
		};
	}

	[HttpPost]
	public async Task<byte[]> ExportScheduledTasks(ScheduledTaskTablePagedFilter filter, ScheduledTaskEnabledState enabledState, ScheduledTaskResultState resultState)
	{
		var ai = await AuthorizedUser.GetUser() ?? throw new UnauthorizedAccessException();
		var perm = await _peerRoleService.GetPermAccess(ai, PeerPerm.ScheduledTasks);
		if (perm == RoleAccessTypeUi.Deny)
		{
			throw new ForbiddenAccessException(PeerPerm.ScheduledTasks);
		}

		// Only the export applies this remap, while GetScheduledTasks sends EmailForSend to the
		// proxy as is.
		if (!string.IsNullOrEmpty(filter.FilterColumn) && filter.FilterColumn.Equals(nameof(ScheduledTaskRow.EmailForSend), StringComparison.InvariantCulture))
		{
			// override filter to use schedule parameters table
			filter.FilterColumn = "SP.ParameterValue";
		}
		
		if (filter.FilterColumn?.Equals(nameof(ScheduledTaskRow.ScheduleTypeId), StringComparison.InvariantCulture) ?? false)
		{
			filter.FilterValue = filter.FilterValue?.Replace(" ", "");
		}

		var enabledVal = (int)enabledState;
		var resultVal = (int)resultState;

		// There is no paging here, so the export covers every row that matches the filter, with
		// VisibleColumns passed along to pick the columns in the returned bytes.
		return await _proxies.Scheduler.ExportScheduledTasksAsync(
			filter.PackageId,
			filter.Recursively,
			filter.FilterColumn,
			filter.FilterValue,
			filter.OrderBy,
			enabledVal,
			resultVal,
			filter.VisibleColumns);
	}

	[HttpPost]
	public async Task<ScheduleActionResultUi> StartSchedule([FromQuery] int scheduleId)
	{
		// The permission check runs first, so a caller without Edit access never reaches the
		// scheduler.
		await DemandScheduleRunAccess();
		var result = await _proxies.Scheduler.StartScheduleAsync(scheduleId);
		// The scheduler returns a raw int code, which MapActionResult turns into the UI enum.
		return MapActionResult(result);
	}

	[HttpPost]
	public async Task<ScheduleActionResultUi> StopSchedule([FromQuery] int scheduleId)
	{
		await DemandScheduleRunAccess();
		var result = await _proxies.Scheduler.StopScheduleAsync(scheduleId);
		return MapActionResult(result);
	}

	[HttpPost]
	public async Task<bool> IsScheduleTaskExists(string taskId)
	{
		// A task exists when the lookup returns a non-null schedule.
		var task = await Proxies.Scheduler.GetScheduleByTaskAsync(taskId);
		return task != null;
	}

	[HttpPost]
	public async Task<ScheduleInfoUi> GetScheduledTask(int scheduleId)
	{
		var task = await Proxies.Scheduler.GetScheduleAsync(scheduleId);
		return WebMapper.ToScheduleInfoUi(task);
	}

	[HttpPost]
	public async Task<ScheduleTaskInfoUi[]> GetScheduleTasks(int userId)
	{
		var tasks = await Proxies.Scheduler.GetScheduleTasksAsync(userId);
		var result = WebMapper.ToArray(tasks, WebMapper.ToScheduleTaskInfoUi);

		// Only entries with a task id get a localized name, and the others keep the mapped
		// TaskName.
		foreach (var task in result.Where(task => !string.IsNullOrEmpty(task.TaskId)))
		{
			task.TaskName = LocalizationHelper.Localize(this, task.TaskId);
		}

		return result;
	}

	[HttpPost]
	public async Task<string> GetScheduleTaskBaseName(string taskId)
	{
		// This line only gives the async method an await, because the localization itself returns
		// its string directly.
		await Task.CompletedTask;
		return LocalizationHelper.Localize(this, taskId);
	}

	[HttpPost]
	public async Task<ScheduleTaskParameterInfoUi[]> GetScheduleParameters(string taskId, int scheduleId)
	{
		var parameters = await Proxies.Scheduler.GetScheduleParametersAsync(taskId, scheduleId);
		return WebMapper.ToArray(parameters, WebMapper.ToScheduleTaskParameterInfoUi);
	}

	[HttpPost]
	public async Task AddSchedule(ScheduleInfoUi scheduleUi)
	{
		// A task kind without a panel sends no parameters, which the mapper can't take.
		scheduleUi.Parameters ??= [];
		var schedule = WebMapper.ToScheduleInfo(scheduleUi);
		var res = await Proxies.Scheduler.AddScheduleAsync(schedule);
		// The scheduler reports failure through its return value rather than by throwing, so the
		// error is converted into an exception here.
		if (ApiExceptionHelper.IsError(res))
		{
			throw ApiExceptionHelper.CreateApiException(res);
		}
	}

	[HttpPost]
	public async Task UpdateSchedule(ScheduleInfoUi scheduleUi)
	{
		// Parameters is defaulted for the same reason as in AddSchedule, before mapping.
		scheduleUi.Parameters ??= [];
		var schedule = WebMapper.ToScheduleInfo(scheduleUi);
		var res = await Proxies.Scheduler.UpdateScheduleAsync(schedule);
		if (ApiExceptionHelper.IsError(res))
		{
			throw ApiExceptionHelper.CreateApiException(res);
		}
	}

	[HttpPost]
	public async Task SetScheduleNotificationGroups(int scheduleId, int[] notificationGroupIds)
	{
		await Proxies.Scheduler.SetScheduleNotificationGroupsAsync(scheduleId, notificationGroupIds);
	}

	[HttpPost]
	public async Task DeleteSchedule(int scheduleId)
	{
		var res = await Proxies.Scheduler.DeleteScheduleAsync(scheduleId);
		if (ApiExceptionHelper.IsError(res))
		{
			throw ApiExceptionHelper.CreateApiException(res);
		}
	}

	[HttpPost]
	public async Task DisableOrEnableSchedule(int scheduleId, bool enable)
	{
		var res = await Proxies.Scheduler.EnableOrDisableScheduleAsync(scheduleId, enable);
		if (ApiExceptionHelper.IsError(res))
		{
			throw ApiExceptionHelper.CreateApiException(res);
		}
	}

	[HttpPost]
	public async Task<ScheduleStatusUi> GetScheduleStatus(int scheduleId)
	{
		var status = await Proxies.Scheduler.GetScheduleStatusAsync(scheduleId);
		return WebMapper.ToScheduleStatusUi(status);
	}

	[HttpPost]
	public async Task<Dictionary<int, ScheduleStatusUi>> GetScheduleStatuses(int[] scheduleIds)
	{
		var ai = await AuthorizedUser.GetUser() ?? throw new UnauthorizedAccessException();
		var perm = await _peerRoleService.GetPermAccess(ai, PeerPerm.ScheduledTasks);
		if (perm == RoleAccessTypeUi.Deny)
		{
			throw new ForbiddenAccessException(PeerPerm.ScheduledTasks);
		}

		var status = await Proxies.Scheduler.GetSchedulesStatusesAsync(scheduleIds);
		// A null result from the proxy becomes an empty dictionary, and otherwise each schedule id
		// keeps its key with the status mapped to the UI type.
		return status?.ToDictionary(x => x.Key, x => WebMapper.ToScheduleStatusUi(x.Value)) ?? [];
	}

	[HttpPost]
	public async Task<ScheduledTasksCountResultUi> GetScheduledTasksCount(int userId, int packageId)
	{
		var result = await Proxies.Scheduler.GetScheduledTasksCountAsync(userId, packageId);
		return WebMapper.ToScheduledTasksCountResultUi(result);
	}

	[HttpPost]
	public async Task<int[]> GetNotificationGroups(int scheduleId)
	{
		var res = await Proxies.Scheduler.GetScheduleNotificationGroupsAsync(scheduleId);
		return res;
	}

	public async Task<bool> CheckScheduleExists(int scheduleId)
	{
		// Existence is decided by whether the same lookup used by GetScheduledTask returns null.
		var schedule = await Proxies.Scheduler.GetScheduleAsync(scheduleId);
		return schedule != null;
	}

	private async Task DemandScheduleRunAccess()
	{
		var ai = await AuthorizedUser.GetUser() ?? throw new UnauthorizedAccessException();

		// Unlike the Deny checks in the listing methods, this one requires at least the Edit
		// access level.
		var hasSchedulePerm = await _peerRoleService.HasPerm(ai, PeerPerm.ScheduledTasks, RoleAccessTypeUi.Edit);
		if (!hasSchedulePerm)
		{
			throw new ForbiddenAccessException(PeerPerm.ScheduledTasks);
		}
	}

	private static ScheduleActionResultUi MapActionResult(int result)
	{
		// A code not defined in the scheduler's ScheduleActionResult enum, such as 999, returns
		// Unknown instead of becoming an unnamed UI value.
		if (!Enum.IsDefined(typeof(EnterpriseServer.Base.Scheduling.ScheduleActionResult), result))
		{
			return ScheduleActionResultUi.Unknown;
		}

		// The cast goes by number, so it relies on ScheduleActionResultUi using the same numbers
		// as the scheduler enum.
		return (ScheduleActionResultUi)result;
	}

}
