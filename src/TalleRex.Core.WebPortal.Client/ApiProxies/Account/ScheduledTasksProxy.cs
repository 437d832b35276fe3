/*
 * Forwards scheduled-task management to the server over HTTP: paged listing, export, start and
 * stop, creation, update and deletion, enabling, status queries and notification groups. Each
 * method builds a route "Account/ScheduledTasks/{method name}" and hands a body to the Post
 * helpers inherited from ProxyBase. Every operation has a pair of overloads. One calls Post
 * without a cancellation token or timeout, and the other forwards both nullable values unchanged.
 * Inputs are sent either as a single bare value (an id, a string, an array or a ScheduleInfoUi) or
 * as an anonymous object whose member names match the parameter names. No state is kept between
 * calls.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// The primary constructor passes the HTTP client factory and navigation manager to ProxyBase,
/// typed by IScheduledTasksController, which this class also implements.
/// </summary>
public class ScheduledTasksProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IScheduledTasksController>(httpClientFactory, navigationManager), IScheduledTasksController
{
    /// <summary>
    /// Here nameof(GetScheduledTasks) resolves to this class's own method rather than the interface
    /// member. The names must match anyway for the interface to be implemented, so the route
    /// segment equals the interface method name. The filter and both state values travel together
    /// in one anonymous object.
    /// </summary>
    public async Task<TablePagedDataUi<ScheduledTaskRow>> GetScheduledTasks(ScheduledTaskTablePagedFilter filter, ScheduledTaskEnabledState enabledState, ScheduledTaskResultState resultState)
    {
        return await Post<TablePagedDataUi<ScheduledTaskRow>>($"Account/ScheduledTasks/{nameof(GetScheduledTasks)}", new { filter, enabledState, resultState });
    }

    public async Task<TablePagedDataUi<ScheduledTaskRow>> GetScheduledTasks(ScheduledTaskTablePagedFilter filter, ScheduledTaskEnabledState enabledState, ScheduledTaskResultState resultState, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<ScheduledTaskRow>>($"Account/ScheduledTasks/{nameof(GetScheduledTasks)}", new { filter, enabledState, resultState }, cancellationToken, timeout);
    }

    /// <summary>
    /// The body carries packageId and recursively as named members. Renaming either parameter
    /// renames the member the server sees.
    /// </summary>
    public async Task<ScheduledTaskRow[]> GetAllScheduledTasks(int packageId, bool recursively)
    {
        return await Post<ScheduledTaskRow[]>($"Account/ScheduledTasks/{nameof(GetAllScheduledTasks)}", new { packageId, recursively });
    }

    public async Task<ScheduledTaskRow[]> GetAllScheduledTasks(int packageId, bool recursively, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScheduledTaskRow[]>($"Account/ScheduledTasks/{nameof(GetAllScheduledTasks)}", new { packageId, recursively }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the same three-member body as GetScheduledTasks but expects a byte array back. How
    /// those bytes are decoded from the response depends on Post's handling of the byte[] type
    /// argument.
    /// </summary>
    public async Task<byte[]> ExportScheduledTasks(ScheduledTaskTablePagedFilter filter, ScheduledTaskEnabledState enabledState, ScheduledTaskResultState resultState)
    {
        return await Post<byte[]>($"Account/ScheduledTasks/{nameof(ExportScheduledTasks)}", new { filter, enabledState, resultState });
    }

    public async Task<byte[]> ExportScheduledTasks(ScheduledTaskTablePagedFilter filter, ScheduledTaskEnabledState enabledState, ScheduledTaskResultState resultState, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<byte[]>($"Account/ScheduledTasks/{nameof(ExportScheduledTasks)}", new { filter, enabledState, resultState }, cancellationToken, timeout);
    }

    /// <summary>
    /// The schedule id is posted bare as the body, and a ScheduleActionResultUi is read back.
    /// </summary>
    public async Task<ScheduleActionResultUi> StartSchedule(int scheduleId)
    {
        return await Post<ScheduleActionResultUi>($"Account/ScheduledTasks/{nameof(StartSchedule)}", scheduleId);
    }

    public async Task<ScheduleActionResultUi> StartSchedule(int scheduleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScheduleActionResultUi>($"Account/ScheduledTasks/{nameof(StartSchedule)}", scheduleId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same body and result type as StartSchedule, sent to the StopSchedule route.
    /// </summary>
    public async Task<ScheduleActionResultUi> StopSchedule(int scheduleId)
    {
        return await Post<ScheduleActionResultUi>($"Account/ScheduledTasks/{nameof(StopSchedule)}", scheduleId);
    }

    public async Task<ScheduleActionResultUi> StopSchedule(int scheduleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScheduleActionResultUi>($"Account/ScheduledTasks/{nameof(StopSchedule)}", scheduleId, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes a string task id, while CheckScheduleExists takes an integer schedule id, so the two
    /// checks look up different identifiers.
    /// </summary>
    public async Task<bool> IsScheduleTaskExists(string taskId)
    {
        return await Post<bool>($"Account/ScheduledTasks/{nameof(IsScheduleTaskExists)}", taskId);
    }

    public async Task<bool> IsScheduleTaskExists(string taskId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>($"Account/ScheduledTasks/{nameof(IsScheduleTaskExists)}", taskId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the same ScheduleInfoUi type that AddSchedule and UpdateSchedule accept as their
    /// body.
    /// </summary>
    public async Task<ScheduleInfoUi> GetScheduledTask(int scheduleId)
    {
        return await Post<ScheduleInfoUi>($"Account/ScheduledTasks/{nameof(GetScheduledTask)}", scheduleId);
    }

    public async Task<ScheduleInfoUi> GetScheduledTask(int scheduleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScheduleInfoUi>($"Account/ScheduledTasks/{nameof(GetScheduledTask)}", scheduleId, cancellationToken, timeout);
    }

    /// <summary>
    /// The user id is posted bare, and an array of ScheduleTaskInfoUi is expected back.
    /// </summary>
    public async Task<ScheduleTaskInfoUi[]> GetScheduleTasks(int userId)
    {
        return await Post<ScheduleTaskInfoUi[]>($"Account/ScheduledTasks/{nameof(GetScheduleTasks)}", userId);
    }

    public async Task<ScheduleTaskInfoUi[]> GetScheduleTasks(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScheduleTaskInfoUi[]>($"Account/ScheduledTasks/{nameof(GetScheduleTasks)}", userId, cancellationToken, timeout);
    }

    /// <summary>
    /// The task id string is the whole body, and the response is read as a string.
    /// </summary>
    public async Task<string> GetScheduleTaskBaseName(string taskId)
    {
        return await Post<string>($"Account/ScheduledTasks/{nameof(GetScheduleTaskBaseName)}", taskId);
    }

    public async Task<string> GetScheduleTaskBaseName(string taskId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>($"Account/ScheduledTasks/{nameof(GetScheduleTaskBaseName)}", taskId, cancellationToken, timeout);
    }

    /// <summary>
    /// Combines the string task id and the integer schedule id into one anonymous object.
    /// </summary>
    public async Task<ScheduleTaskParameterInfoUi[]> GetScheduleParameters(string taskId, int scheduleId)
    {
        return await Post<ScheduleTaskParameterInfoUi[]>($"Account/ScheduledTasks/{nameof(GetScheduleParameters)}", new { taskId, scheduleId });
    }

    public async Task<ScheduleTaskParameterInfoUi[]> GetScheduleParameters(string taskId, int scheduleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScheduleTaskParameterInfoUi[]>($"Account/ScheduledTasks/{nameof(GetScheduleParameters)}", new { taskId, scheduleId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the ScheduleInfoUi object itself as the body and reads no result back.
    /// </summary>
    public async Task AddSchedule(ScheduleInfoUi scheduleUi)
    {
        await Post($"Account/ScheduledTasks/{nameof(AddSchedule)}", scheduleUi);
    }

    public async Task AddSchedule(ScheduleInfoUi scheduleUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/ScheduledTasks/{nameof(AddSchedule)}", scheduleUi, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the same body type as AddSchedule, so only the route tells the server whether to
    /// create or update.
    /// </summary>
    public async Task UpdateSchedule(ScheduleInfoUi scheduleUi)
    {
        await Post($"Account/ScheduledTasks/{nameof(UpdateSchedule)}", scheduleUi);
    }

    public async Task UpdateSchedule(ScheduleInfoUi scheduleUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/ScheduledTasks/{nameof(UpdateSchedule)}", scheduleUi, cancellationToken, timeout);
    }

    /// <summary>
    /// The schedule id is posted bare, and nothing is read back.
    /// </summary>
    public async Task DeleteSchedule(int scheduleId)
    {
        await Post($"Account/ScheduledTasks/{nameof(DeleteSchedule)}", scheduleId);
    }

    public async Task DeleteSchedule(int scheduleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/ScheduledTasks/{nameof(DeleteSchedule)}", scheduleId, cancellationToken, timeout);
    }

    /// <summary>
    /// One route serves both directions. The boolean enable member in the body selects between
    /// them, for example true for enable and false for disable.
    /// </summary>
    public async Task DisableOrEnableSchedule(int scheduleId, bool enable)
    {
        await Post($"Account/ScheduledTasks/{nameof(DisableOrEnableSchedule)}", new { scheduleId, enable });
    }

    public async Task DisableOrEnableSchedule(int scheduleId, bool enable, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/ScheduledTasks/{nameof(DisableOrEnableSchedule)}", new { scheduleId, enable }, cancellationToken, timeout);
    }

    /// <summary>
    /// Single-schedule status lookup. GetScheduleStatuses covers many ids in one request.
    /// </summary>
    public async Task<ScheduleStatusUi> GetScheduleStatus(int scheduleId)
    {
        return await Post<ScheduleStatusUi>($"Account/ScheduledTasks/{nameof(GetScheduleStatus)}", scheduleId);
    }

    public async Task<ScheduleStatusUi> GetScheduleStatus(int scheduleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScheduleStatusUi>($"Account/ScheduledTasks/{nameof(GetScheduleStatus)}", scheduleId, cancellationToken, timeout);
    }

    /// <summary>
    /// The id array is the whole body, and the result is a dictionary keyed by integer schedule id.
    /// This proxy does not check duplicates or empty arrays.
    /// </summary>
    public async Task<Dictionary<int, ScheduleStatusUi>> GetScheduleStatuses(int[] scheduleIds)
    {
        return await Post<Dictionary<int, ScheduleStatusUi>>($"Account/ScheduledTasks/{nameof(GetScheduleStatuses)}", scheduleIds);
    }

    public async Task<Dictionary<int, ScheduleStatusUi>> GetScheduleStatuses(int[] scheduleIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<Dictionary<int, ScheduleStatusUi>>($"Account/ScheduledTasks/{nameof(GetScheduleStatuses)}", scheduleIds, cancellationToken, timeout);
    }

    /// <summary>
    /// userId and packageId are sent as named members of one anonymous object.
    /// </summary>
    public async Task<ScheduledTasksCountResultUi> GetScheduledTasksCount(int userId, int packageId)
    {
        return await Post<ScheduledTasksCountResultUi>($"Account/ScheduledTasks/{nameof(GetScheduledTasksCount)}", new { userId, packageId });
    }

    public async Task<ScheduledTasksCountResultUi> GetScheduledTasksCount(int userId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ScheduledTasksCountResultUi>($"Account/ScheduledTasks/{nameof(GetScheduledTasksCount)}", new { userId, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns notification group ids as a plain int array for the given schedule.
    /// </summary>
    public async Task<int[]> GetNotificationGroups(int scheduleId)
    {
        return await Post<int[]>($"Account/ScheduledTasks/{nameof(GetNotificationGroups)}", scheduleId);
    }

    public async Task<int[]> GetNotificationGroups(int scheduleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int[]>($"Account/ScheduledTasks/{nameof(GetNotificationGroups)}", scheduleId, cancellationToken, timeout);
    }

    /// <summary>
    /// The body pairs the schedule id with the full group id array. An empty array is forwarded
    /// unchanged.
    /// </summary>
    public async Task SetScheduleNotificationGroups(int scheduleId, int[] notificationGroupIds)
    {
        await Post($"Account/ScheduledTasks/{nameof(SetScheduleNotificationGroups)}", new { scheduleId, notificationGroupIds });
    }

    public async Task SetScheduleNotificationGroups(int scheduleId, int[] notificationGroupIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/ScheduledTasks/{nameof(SetScheduleNotificationGroups)}", new { scheduleId, notificationGroupIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// The schedule id is posted bare, and the response is read as a boolean.
    /// </summary>
    public async Task<bool> CheckScheduleExists(int scheduleId)
    {
        return await Post<bool>($"Account/ScheduledTasks/{nameof(CheckScheduleExists)}", scheduleId);
    }

    public async Task<bool> CheckScheduleExists(int scheduleId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>($"Account/ScheduledTasks/{nameof(CheckScheduleExists)}", scheduleId, cancellationToken, timeout);
    }
}
