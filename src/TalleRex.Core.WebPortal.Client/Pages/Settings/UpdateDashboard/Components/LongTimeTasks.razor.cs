/*
 * Lists active scheduled background tasks in a table and polls them every five seconds once a
 * pause is requested. The timer is created with the field, but only PauseLongTimeTasks starts it,
 * after setting _pausing and asking the controller to pause the tasks. Each tick reloads the task
 * list, and polling stops once every task reports Stopped. An empty task list resets _pausing.
 * Dispose stops and releases the timer, and DisposeAsync also disposes the injected CommonJS.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Attributes;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Shared.Tasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Timers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components;

/// <summary>
/// internal implementation of <see cref="LongTimeTasks"/>
/// </summary>
public partial class LongTimeTasks : IDisposable, IAsyncDisposable
{
    private SimpleTable<BackgroundTaskUi> _tableRef = null!;
    private bool _pausing = false;
    private BackgroundTaskUi[] _tasks = [];
    /// <summary>
    /// Runs at 5000 ms but stays disabled until Start is called.
    /// </summary>
    private System.Timers.Timer? _timerObj =
        new() { Interval = TimeSpan.FromSeconds(5).TotalMilliseconds };

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        if (_timerObj != null)
        {
            // The handler is attached once, during initialization, and each tick calls
            // OnTimerCallback.
            _timerObj.Elapsed +=
                async (sender, eventArgs) => await OnTimerCallback();
        }

        await RefreshTable();
        await base.OnInitializedAsync();
    }

    private async Task RefreshTable()
    {
        _tasks = await RunningTasksController.GetActiveScheduledTasks();
        // _tableRef is null until the table has rendered, so the reload is skipped on the first
        // load.
        _tableRef?.Reload(false);
        // With no active tasks left, the pausing state is cleared and the component re-renders.
        // Otherwise no render is requested here.
        if (_tasks.Length == 0)
        {
            _pausing = false;
            StateHasChanged();
        }
    }

    private async Task OnTimerCallback()
    {
        // Stopping before the refresh keeps a slow fetch from overlapping the next tick, and
        // finally restarts the timer even if the fetch throws. A stopped or disposed timer skips
        // the refresh.
        if (_timerObj?.Enabled == true)
        {
            _timerObj?.Stop();
            try
            {
                await RefreshTable();
            }
            finally
            {
                _timerObj?.Start();
            }
        }

        // All returns true on an empty array, so an empty list also stops polling. This check runs
        // after the restart in finally.
        if (_tasks.All(t => t.Status == BackgroundTaskStatusUi.Stopped))
        {
            _timerObj?.Stop();
        }
    }

    /// <summary>
    /// show visibility component
    /// </summary>
    [Parameter]
    public bool Visible { get; set; }

    /// <summary>
    /// Localization
    /// </summary>
    [Inject]
    private IStringLocalizer<LongTimeTasks> L { get; set; } = null!;

    [Inject]
    private CommonJS CommonJs { get; set; } = null!;

    /// <summary>
    /// background task API accessor
    /// </summary>
    [Inject]
    private IRunningTasksController RunningTasksController { get; set; } = null!;

    /// <summary>
    /// Stop background workers
    /// </summary>
    public async Task PauseLongTimeTasks()
    {
        // The timer starts before the pause request, so polling begins even while that call is
        // still pending.
        _pausing = true;
        _timerObj?.Start();
        await RunningTasksController.PauseScheduledTasksTasks();
    }

    /// <inheritdoc />
    public void Dispose()
    {
        _timerObj?.Stop();
        _timerObj?.Dispose();
        // Setting the field to null turns later ?. calls into no-ops and makes repeated Dispose
        // calls harmless.
        _timerObj = null;
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        Dispose();
        await CommonJs.DisposeAsync();
    }
}
