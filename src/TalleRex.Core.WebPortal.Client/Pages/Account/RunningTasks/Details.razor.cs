/*
 * Code-behind for a page that shows one background task's status and execution log and refreshes
 * it every three seconds. OnInitializedAsync loads the first records and then starts a timer whose
 * callback asks only for records newer than the front entry and inserts them at the front. The
 * "load older" actions append earlier records at the end. The shared Log list feeds the table, the
 * clipboard text and the file export. Any fetch that reports the task as completed navigates away
 * to the validated return URL or to the user's task list. Changing the severity checkboxes clears
 * the log and refetches.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Shared.Tasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;

using System.Text;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.RunningTasks;

partial class Details
{
    /// <summary>
    /// Shown by DisplayText in place of a null, empty or whitespace value.
    /// </summary>
    private const string EmptyValue = "—";
    private const string StopIcon = "brilalin-stop";
    /// <summary>
    /// Size of the first window and of each "load older" step, and the starting value of
    /// MaxLogItems.
    /// </summary>
    private const int PageSize = 100;

    /// <summary>
    /// While this is null, RefreshLogTable does nothing.
    /// </summary>
    private SimpleTable<BackgroundTaskLogRecordUi>? _logTable;

    /// <summary>
    /// Set first in Dispose. The timer callback checks it before and after its fetch, so a tick
    /// that is already running neither updates the page nor restarts the timer.
    /// </summary>
    private bool _disposed;

    [Inject]
    CommonJS CommonJs { get; set; } = default!;

    [Inject]
    IRunningTasksController RunningTasksController { get; set; } = default!;

    [Inject]
    NavigationManager NavigationManager { get; set; } = default!;

    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public string TaskId { get; set; } = string.Empty;

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "returnUrl")]
    public string? ReturnUrl { get; set; }

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the callback goes
    /// through InvokeAsync before touching component state.
    /// </summary>
    private System.Timers.Timer _timer = new System.Timers.Timer(3000);

    /// <summary>
    /// All three severities start enabled, so the first fetch asks for every severity.
    /// </summary>
    private bool IsInformation { get; set; } = true;
    private bool IsWarning { get; set; } = true;
    private bool IsError { get; set; } = true;

    /// <summary>
    /// Also works as a busy flag: it starts true, so ticks are skipped until the first load ends,
    /// and any later load that sets it makes ticks return early.
    /// </summary>
    private bool ShowSpinner { get; set; } = true;

    private BackgroundTaskUi _task = new BackgroundTaskUi();

    private string ItemName { get; set; } = string.Empty;

    private List<BackgroundTaskLogRecordUi> Log { get; } = [];

    /// <summary>
    /// Cursor for polling: the id of the front entry, or 0 when the list is empty.
    /// </summary>
    private int LastLogId =>
        Log.Count == 0
            ? 0
            : Log[0].LogId;

    /// <summary>
    /// Cap on how many entries the poll keeps when not in load-all mode. Each older page raises it
    /// by PageSize, so after two clicks it is 300.
    /// </summary>
    private int MaxLogItems { get; set; } = PageSize;

    private bool IsLoadAll { get; set; }

    /// <summary>
    /// True once the list has reached the cap, which hints that older records may exist. For
    /// example, 100 entries with a cap of 100 shows the button, while 60 hides it.
    /// </summary>
    private bool ShowNextButton
    {
        get
        {
            return Log.Count >= MaxLogItems;
        }
    }

    private bool Running { get; set; } = true;

    /// <summary>
    /// Rebuilt from the whole list on every read.
    /// </summary>
    private string AllLogForClipboard =>
        BuildLogForExport();

    protected override async Task OnInitializedAsync()
    {
        // Runs before the timer exists, so no tick can overlap this first load.
        await GetTaskLogRecords();

        ShowSpinner = false;

        if (_timer != null)
        {
            _timer.Elapsed += async (_, _) =>
            {
                await OnTimerCallback();
            };
            _timer.Start();
        }

        await base.OnInitializedAsync();
    }

    private Task<BackgroundTaskLogRecordUi[]> LoadLogRows() =>
        Task.FromResult(Log.ToArray());

    /// <summary>
    /// Stops the timer for the length of the fetch so that ticks can't overlap, and restarts it
    /// afterwards.
    /// </summary>
    private async Task OnTimerCallback()
    {
        if (_disposed || ShowSpinner)
            return;

        _timer?.Stop();

        try
        {
            // Shows the spinner before the network call. Setting ShowSpinner here also keeps other
            // ticks out.
            await InvokeAsync(() =>
            {
                ShowSpinner = true;
                StateHasChanged();
            });

            await GetTaskLogRecords();

            if (_disposed)
                return;

            await InvokeAsync(async () =>
            {
                ShowSpinner = false;

                await RefreshLogTable();

                StateHasChanged();
            });
        }
        finally
        {
            // Runs even if a step throws, so polling goes on unless the page was disposed.
            if (!_disposed)
                _timer?.Start();
        }
    }

    /// <summary>
    /// Fetches records after LastLogId and inserts them at the front. When IsLoadAll is set, it
    /// passes 0 instead of the cap.
    /// </summary>
    private async Task GetTaskLogRecords()
    {
        try
        {
            var maxLogItems = IsLoadAll
                ? 0
                : MaxLogItems;

            var dto = await RunningTasksController.GetTaskLogRecords(TaskId, LastLogId, SeverityFilter, maxLogItems);

            // The fetched task and log are dropped here, and the page leaves.
            if (dto.Task.Completed)
            {
                Running = false;
                NavigateBack();
                return;
            }

            _task = dto.Task;
            // Only Complete and Failed count as finished, so any other status keeps Running true.
            Running = !IsFinishing(_task.Status);

            // Falls back to the text of the first returned record, and keeps the old name when
            // neither value is available.
            if (!string.IsNullOrWhiteSpace(_task.ItemName))
                ItemName = _task.ItemName;
            else if (dto.Log.Any())
                ItemName = dto.Log[0].Text;

            Log.InsertRange(0, dto.Log);

            // Trims from the end. For example, 95 entries plus 10 new ones with a cap of 100 gives
            // 105, and entries 100 to 104 are removed.
            if (!IsLoadAll && Log.Count > MaxLogItems)
                Log.RemoveRange(MaxLogItems, Log.Count - MaxLogItems);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex, LocalizationHelper.Localize<Details>(this, "CaughtException"));
        }
    }

    /// <summary>
    /// Uses the id of the last entry as a cursor (0 when the list is empty), appends one page of
    /// older records and raises the cap.
    /// </summary>
    private async Task LoadOldTaskLogRecords()
    {
        ShowSpinner = true;

        try
        {
            var lastLogId = Log.Count == 0
                ? 0
                : Log[^1].LogId;

            var dto = await RunningTasksController.GetTaskOldLogRecords(TaskId, lastLogId, SeverityFilter, PageSize);

            if (dto.Task.Completed)
            {
                Running = false;
                NavigateBack();
                return;
            }

            _task = dto.Task;
            Running = !IsFinishing(_task.Status);
            Log.AddRange(dto.Log);

            // Without this, the next poll's trim would drop the page just appended.
            MaxLogItems += PageSize;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex, LocalizationHelper.Localize<Details>(this, "CaughtException"));
        }
        finally
        {
            ShowSpinner = false;

            await RefreshLogTable();
        }
    }

    /// <summary>
    /// Sets IsLoadAll first so later polls neither cap nor trim, then pulls batches of 500 until a
    /// batch comes back shorter. For example, 1200 older records arrive as 500, 500 and 200. With
    /// exactly 1000, one extra empty request ends the loop. IsLoadAll stays set until
    /// FilterChanged.
    /// </summary>
    private async Task LoadAllOldTaskLogRecords()
    {
        ShowSpinner = true;

        try
        {
            IsLoadAll = true;

            int logCount;
            do
            {
                var lastLogId = Log.Count == 0
                    ? 0
                    : Log[^1].LogId;

                var dto = await RunningTasksController.GetTaskOldLogRecords(TaskId, lastLogId, SeverityFilter, 500);

                if (dto.Task.Completed)
                {
                    Running = false;
                    NavigateBack();
                    return;
                }

                _task = dto.Task;
                Running = !IsFinishing(_task.Status);

                logCount = dto.Log.Length;
                Log.AddRange(dto.Log);
            }
            while (logCount == 500);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex, LocalizationHelper.Localize<Details>(this, "CaughtException"));
        }
        finally
        {
            ShowSpinner = false;

            await RefreshLogTable();
        }
    }

    /// <summary>
    /// Returns to the first-page state. Clearing the list makes LastLogId 0, so the refetch starts
    /// over with the new filter.
    /// </summary>
    private async Task FilterChanged()
    {
        ShowSpinner = true;
        IsLoadAll = false;
        MaxLogItems = PageSize;
        Log.Clear();
        await GetTaskLogRecords();
        ShowSpinner = false;

        await RefreshLogTable();
    }

    private Task RefreshLogTable()
    {
        if (_logTable != null)
            return _logTable.Reload();

        return Task.CompletedTask;
    }

    private async Task OnStopTaskClick()
    {
        // Declining the confirmation leaves the task alone.
        if (!await JsHelper.Confirm(CommonJs,
            LocalizationHelper.Localize<Details>(this, "ConfirmStopTask"),
            LocalizationHelper.Localize<Details>(this, "Yes"),
            LocalizationHelper.Localize<Details>(this, "No"),
            StopIcon))
            return;

        await StopTask();
    }

    private async Task StopTask()
    {
        try
        {
            await RunningTasksController.StopTask(TaskId);
            // The next poll recomputes Running from the server's status.
            Running = false;

            await JsHelper.ToastSuccess(CommonJs, LocalizationHelper.Localize<Details>(this,
                "TaskStoppingIsSuccessfullyInitiated"), null, 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex, LocalizationHelper.Localize<Details>(this, "CaughtException"));
        }
    }

    private async Task SaveAsFile()
    {
        // Nothing is saved when the list is empty.
        if (Log.Count == 0)
            return;

        await CommonJs.SaveAs("ExecutionLog.txt", BuildLogForExport());
    }

    /// <summary>
    /// Writes one line per entry in list order as time, a tab, then text, for example
    /// "12:01\tStarted".
    /// </summary>
    private string BuildLogForExport()
    {
        if (Log.Count == 0)
            return string.Empty;

        var sb = new StringBuilder();
        foreach (var logItem in Log)
            sb.Append(logItem.TimeStr).Append('\t').AppendLine(logItem.Text);

        return sb.ToString();
    }

    /// <summary>
    /// Falls back to the user's task list when the return URL is missing or rejected.
    /// </summary>
    private void NavigateBack()
    {
        var returnUrl = LocalReturnUrl(ReturnUrl);

        if (string.IsNullOrWhiteSpace(returnUrl))
            returnUrl = UrlInfo.BuildUrl(Control.UserTasks_Index, UserId);

        NavigationManager.NavigateTo(returnUrl);
    }

    private string? LocalReturnUrl(string? returnUrl)
    {
        if (string.IsNullOrWhiteSpace(returnUrl))
            return null;

        var baseUri = NavigationManager.BaseUri;

        if (!Uri.TryCreate(new Uri(baseUri), returnUrl, out var target) ||
            !target.AbsoluteUri.StartsWith(baseUri, StringComparison.OrdinalIgnoreCase))
            return null;

        return target.AbsoluteUri;
    }

    /// <summary>
    /// Built on every read, in the order Error, Warning, Info. With every box cleared it is an
    /// empty array.
    /// </summary>
    private int[] SeverityFilter
    {
        get
        {
            var severities = new List<int>();
            if (IsError)
                severities.Add((int)AuditLogSeverityUi.Error);
            if (IsWarning)
                severities.Add((int)AuditLogSeverityUi.Warning);
            if (IsInformation)
                severities.Add((int)AuditLogSeverityUi.Info);

            return [.. severities];
        }
    }

    private static bool IsFinishing(BackgroundTaskStatusUi status) =>
        status is BackgroundTaskStatusUi.Complete
            or BackgroundTaskStatusUi.Failed;

    private static string DisplayText(string? value) =>
        string.IsNullOrWhiteSpace(value)
            ? EmptyValue
            : value;

    /// <summary>
    /// Statuses not listed, such as Complete, get the neutral style.
    /// </summary>
    private static string StatusClass(BackgroundTaskStatusUi status) =>
        status switch
        {
            BackgroundTaskStatusUi.Planned or
            BackgroundTaskStatusUi.Running => "rtd-state rtd-state--accent",
            BackgroundTaskStatusUi.Suspending or
            BackgroundTaskStatusUi.Suspended or
            BackgroundTaskStatusUi.Resuming => "rtd-state rtd-state--warning",
            BackgroundTaskStatusUi.Failed or
            BackgroundTaskStatusUi.Interrupted => "rtd-state rtd-state--danger",
            _ => "rtd-state rtd-state--neutral"
        };

    private static string StatusIcon(BackgroundTaskStatusUi status) =>
        status switch
        {
            BackgroundTaskStatusUi.Planned or
            BackgroundTaskStatusUi.Running => "brilalin-arrow-progress",
            BackgroundTaskStatusUi.Suspending or
            BackgroundTaskStatusUi.Suspended or
            BackgroundTaskStatusUi.Resuming => "brilalin-pause",
            BackgroundTaskStatusUi.Failed or
            BackgroundTaskStatusUi.Interrupted => "brilalin-danger",
            _ => "brilalin-time"
        };

    /// <summary>
    /// Any severity other than Warning or Error is shown as Information.
    /// </summary>
    private string SeverityText(AuditLogSeverityUi severity) =>
        severity switch
        {
            AuditLogSeverityUi.Warning => LocalizationHelper.Localize<Details>(this, "Warning"),
            AuditLogSeverityUi.Error => LocalizationHelper.Localize<Details>(this, "Error"),
            _ => LocalizationHelper.Localize<Details>(this, "Information")
        };

    private static string SeverityClass(AuditLogSeverityUi severity) =>
        severity switch
        {
            AuditLogSeverityUi.Warning => "rtd-severity rtd-severity--warning",
            AuditLogSeverityUi.Error => "rtd-severity rtd-severity--error",
            _ => "rtd-severity rtd-severity--info"
        };

    private static string SeverityIcon(AuditLogSeverityUi severity) =>
        severity switch
        {
            AuditLogSeverityUi.Warning => "brilalin-attention",
            AuditLogSeverityUi.Error => "brilalin-cross",
            _ => "brilalin-info-circle"
        };

    private static string LogRowClass(BackgroundTaskLogRecordUi logItem) =>
        logItem.Severity switch
        {
            AuditLogSeverityUi.Warning => "rtd-log-row rtd-log-row--warning",
            AuditLogSeverityUi.Error => "rtd-log-row rtd-log-row--error",
            _ => "rtd-log-row rtd-log-row--info"
        };

    /// <summary>
    /// After this, _timer is null. The callback's null-conditional calls and the _disposed check
    /// keep a late tick from using it.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
        _timer?.Stop();
        _timer?.Dispose();
        _timer = null!;
    }
}
