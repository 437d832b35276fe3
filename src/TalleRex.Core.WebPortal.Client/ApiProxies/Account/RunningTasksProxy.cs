/*
 * Forwards running-task and scheduled-task actions (listing, pausing, stopping, restarting,
 * resuming and reading log records) to the server over HTTP. It does this by calling the Post
 * helpers inherited from ProxyBase, with routes of the form "Account/RunningTasks/{method name}".
 * Every interface member comes in two overloads. The short one calls Post without a cancellation
 * token or timeout. The long one passes both nullable values through unchanged. Each method holds
 * no state and only shapes the request body and the expected result type, so calls may be made in
 * any order.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// The primary constructor hands the HTTP client factory and navigation manager straight to
/// ProxyBase, typed by the controller interface. Because the class implements that same interface,
/// callers can depend on IRunningTasksController alone.
/// </summary>
public class RunningTasksProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IRunningTasksController>(httpClientFactory, navigationManager), IRunningTasksController
{
    /// <summary>
    /// The route's last segment comes from nameof on the interface member, so renaming that member
    /// changes the URL the server must answer. The user id is posted on its own as the whole body.
    /// </summary>
    public async Task<BackgroundTaskUi[]> GetTasks(int userId)
    {
        return await Post<BackgroundTaskUi[]>($"Account/RunningTasks/{nameof(IRunningTasksController.GetTasks)}", userId);
    }

    /// <summary>
    /// The token and timeout may both be null. They are passed to Post as given, and nothing here
    /// checks or defaults them.
    /// </summary>
    public async Task<BackgroundTaskUi[]> GetTasks(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<BackgroundTaskUi[]>($"Account/RunningTasks/{nameof(IRunningTasksController.GetTasks)}", userId, cancellationToken, timeout);
    }

    /// <summary>
    /// new object() is sent as an empty body because every Post call here takes a body argument,
    /// even for actions that have no inputs.
    /// </summary>
    public async Task<BackgroundTaskUi[]> GetActiveScheduledTasks()
    {
        return await Post<BackgroundTaskUi[]>($"Account/RunningTasks/{nameof(IRunningTasksController.GetActiveScheduledTasks)}", new object());
    }

    public async Task<BackgroundTaskUi[]> GetActiveScheduledTasks(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<BackgroundTaskUi[]>($"Account/RunningTasks/{nameof(IRunningTasksController.GetActiveScheduledTasks)}", new object(), cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the Post overload with no type argument, so no response value is read back.
    /// </summary>
    public async Task PauseScheduledTasksTasks()
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.PauseScheduledTasksTasks)}", new object());
    }

    public async Task PauseScheduledTasksTasks(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.PauseScheduledTasksTasks)}", new object(), cancellationToken, timeout);
    }

    /// <summary>
    /// The anonymous object's property names are taken from the parameter names. Renaming a
    /// parameter therefore renames the member the server receives.
    /// </summary>
    public async Task<BackgroundTaskAndLogRecordsUi> GetTaskLogRecords(string taskId, int lastLogId, int[] severityList, int pageSize)
    {
        return await Post<BackgroundTaskAndLogRecordsUi>($"Account/RunningTasks/{nameof(IRunningTasksController.GetTaskLogRecords)}", new { taskId, lastLogId, severityList, pageSize });
    }

    public async Task<BackgroundTaskAndLogRecordsUi> GetTaskLogRecords(string taskId, int lastLogId, int[] severityList, int pageSize, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<BackgroundTaskAndLogRecordsUi>($"Account/RunningTasks/{nameof(IRunningTasksController.GetTaskLogRecords)}", new { taskId, lastLogId, severityList, pageSize }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts exactly the same four-member body as GetTaskLogRecords. Only the route differs, so how
    /// the two results differ is decided entirely on the server side.
    /// </summary>
    public async Task<BackgroundTaskAndLogRecordsUi> GetTaskOldLogRecords(string taskId, int lastLogId, int[] severityList, int pageSize)
    {
        return await Post<BackgroundTaskAndLogRecordsUi>($"Account/RunningTasks/{nameof(IRunningTasksController.GetTaskOldLogRecords)}", new { taskId, lastLogId, severityList, pageSize });
    }

    public async Task<BackgroundTaskAndLogRecordsUi> GetTaskOldLogRecords(string taskId, int lastLogId, int[] severityList, int pageSize, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<BackgroundTaskAndLogRecordsUi>($"Account/RunningTasks/{nameof(IRunningTasksController.GetTaskOldLogRecords)}", new { taskId, lastLogId, severityList, pageSize }, cancellationToken, timeout);
    }

    /// <summary>
    /// The task id string is posted bare, not wrapped in an object, and the method returns once
    /// Post completes.
    /// </summary>
    public async Task StopTask(string taskId)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.StopTask)}", taskId);
    }

    public async Task StopTask(string taskId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.StopTask)}", taskId, cancellationToken, timeout);
    }

    public async Task PauseTask(string taskId)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.PauseTask)}", taskId);
    }

    public async Task PauseTask(string taskId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.PauseTask)}", taskId, cancellationToken, timeout);
    }

    /// <summary>
    /// The whole id array is the body. An empty or null array is forwarded as is, with no check on
    /// this side.
    /// </summary>
    public async Task StopTasks(string[] taskIds)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.StopTasks)}", taskIds);
    }

    public async Task StopTasks(string[] taskIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.StopTasks)}", taskIds, cancellationToken, timeout);
    }

    /// <summary>
    /// Same body shape as StopTasks, sent to the RestartTasks route.
    /// </summary>
    public async Task RestartTasks(string[] taskIds)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.RestartTasks)}", taskIds);
    }

    public async Task RestartTasks(string[] taskIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.RestartTasks)}", taskIds, cancellationToken, timeout);
    }

    /// <summary>
    /// Mirrors PauseTask, with the same bare string body, sent to the ResumeTask route.
    /// </summary>
    public async Task ResumeTask(string taskId)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.ResumeTask)}", taskId);
    }

    public async Task ResumeTask(string taskId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Account/RunningTasks/{nameof(IRunningTasksController.ResumeTask)}", taskId, cancellationToken, timeout);
    }
}
