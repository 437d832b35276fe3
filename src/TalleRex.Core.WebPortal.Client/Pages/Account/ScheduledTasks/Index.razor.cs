/*
 * Runs a page that lists a user's scheduled tasks, keeps the list current while tasks run, and
 * handles the toolbar and row actions. Initialization resolves the user, seeds the filter state
 * from query parameters and starts a three second timer. Each table load sends the filters to
 * IScheduledTasksController and records which visible tasks are Running or Stopping. The timer
 * polls only those ids and reloads the table once any of them reports Idle. Start, stop and enable
 * each call the controller, toast any failure and then reload the table, while copy, download,
 * export and result viewing navigate, save or open a dialog instead.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Timers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks
{
    /// <summary>
    /// <para xml:lang="en">Account Scheduled Tasks list with filtering and sorting capabilities</para>
    /// <para xml:lang="ru">Список Account Scheduled Tasks с возможностями фильтрации и сортировки</para>
    /// </summary>
    /// <list type="bullet">
    ///   <item>
    ///     <description>
    ///     <para xml:lang="en">Displays scheduled tasks in a sortable and filterable table</para>
    ///     <para xml:lang="ru">Отображает scheduled tasks в сортируемой и фильтруемой таблице</para>
    ///     </description>
    ///   </item>
    ///   <item>
    ///     <description>
    ///     <para xml:lang="en">Supports filtering by package, state and column search</para>
    ///     <para xml:lang="ru">Поддерживает фильтрацию по пакету, состоянию и поиск по колонкам</para>
    ///     </description>
    ///   </item>
    ///   <item>
    ///     <description>
    ///     <para xml:lang="en">Requires Read Access level to view scheduled tasks</para>
    ///     <para xml:lang="ru">Требует уровень доступа Read для просмотра scheduled tasks</para>
    ///     </description>
    ///   </item>
    /// </list>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/scheduled-tasks/index")]
    public partial class Index : ComponentBase, IDisposable
    {
        /// <summary>
        /// Placeholder text that AddEmptyValue writes for missing dates and results.
        /// </summary>
        private const string EmptyValue = "—";
        private AuditLogTaskModalDialog? _taskModal = null;
        private AuditLogRow? _selectedAuditLogRow;
        private bool _isLoadingSelectedAuditLogRowDetails;
        private bool _isExporting;
        /// <summary>
        /// Created with the component but wired up and started only in OnInitializedAsync.
        /// System.Timers.Timer raises Elapsed repeatedly by default, so OnTimerCallback stops it
        /// while working and restarts it at the end. Dispose sets the field to null, which turns
        /// those null-conditional stop and start calls into no-ops.
        /// </summary>
        private System.Timers.Timer? _timerObj = new System.Timers.Timer(TimeSpan.FromSeconds(3));

        #region Parameters

        [Inject]
        public CommonJS CommonJs { set; get; } = default!;

        [Inject]
        public IJSRuntime Js { get; set; } = null!;

        [Inject]
        public IScheduledTasksController ScheduledTasksController { get; set; } = null!;

        [Inject]
        public IAuditLogController AuditLogController { set; get; } = default!;

        [Inject]
        public NavigationManager Nav { get; set; } = null!;

        [Inject]
        public MenuSingleton Menu { get; set; } = default!;

        /// <summary>
        /// The injected controller is cast to ICancellableProxy on each use. If the registered
        /// implementation lacks that interface, the cast throws InvalidCastException when a page
        /// loads.
        /// </summary>
        private ICancellableProxy<IScheduledTasksController> ScheduledTasksCancelProxy =>
            (ICancellableProxy<IScheduledTasksController>)ScheduledTasksController;

        /// <summary>
        /// An absent userId query value arrives as 0, and OnInitializedAsync then replaces it from
        /// the menu defaults.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Parsed only once, in OnInitializedAsync, into the result state filter.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "status")]
        public string? Status { get; set; }

        /// <summary>
        /// Set by the reference capture during rendering; every reload of the list goes through it.
        /// </summary>
        private ISimpleTable _table = null!;
        /// <summary>
        /// Ids of tasks on the last loaded page whose status was Running or Stopping. It is null
        /// before the first load, and the timer does nothing while it is null or empty.
        /// </summary>
        private int[]? _activeScheduleIds;
        /// <summary>
        /// Id of the task whose start or stop request is in progress, so that row's action button
        /// renders as loading; null when no request is running.
        /// </summary>
        private int? _statusChangingScheduleId;

        #endregion

        /// <summary>
        /// Both of these links take the user and package from the row rather than from the page's
        /// query values; they differ only in the target control.
        /// </summary>
        private string BuildViewUserUrl(ScheduledTaskRow task) =>
            UrlInfo.BuildUrl(Control.Home_Index, userId: task.UserId, packageId: task.PackageId);

        private string BuildViewSpaceUrl(ScheduledTaskRow task) =>
            UrlInfo.BuildUrl(Control.SpaceHome_Index, userId: task.UserId, packageId: task.PackageId);

        /// <summary>
        /// Task links keep the page's UserId and PackageId and add the schedule id as a query
        /// value.
        /// </summary>
        private string BuildViewTaskUrl(int scheduleId) =>
            UrlInfo.BuildUrl(
                Control.ScheduledTasks_Edit,
                userId: UserId,
                packageId: PackageId,
                queryParams: new QueryParams
                {
                    { QueryParam.ScheduledTasks_ScheduleId, scheduleId.ToString() }
                });

        /// <summary>
        /// <para xml:lang="en">Component initialization</para>
        /// <para xml:lang="ru">Инициализация компонента</para>
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // A zero UserId means the query had none. The menu defaults supply one, and if they
            // have none either, UserId stays 0.
            if (UserId == 0)
            {
                MenuDefaults menuDefaults = await Menu.Defaults.Value;
                UserId = menuDefaults.UserId ?? 0;
            }

            if (_timerObj != null)
            {
                // Nothing awaits this async event handler, so exceptions must be handled inside
                // OnTimerCallback, which catches all of them itself.
                _timerObj.Elapsed += new ElapsedEventHandler(async (_, _) => await OnTimerCallback());
                _timerObj.Start();
            }

            // Loads and the export read _packageId rather than PackageId, so the value captured
            // here is the one the server receives.
            _packageId = PackageId;
            _recursively = false;

            // A status value that Enum.TryParse accepts for ScheduledTaskResultState, such as a
            // member name in any letter case, preselects that result filter and resets the enabled
            // filter to All. An empty, missing or unparseable value leaves both filters at their
            // defaults.
            if (!string.IsNullOrEmpty(Status) &&
                Enum.TryParse(Status, ignoreCase: true, out ScheduledTaskResultState resultState))
            {
                _scheduledTaskResultState = resultState;
                _scheduledTaskEnabledState = ScheduledTaskEnabledState.All;
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// <para xml:lang="en">Load Scheduled Tasks with paging.</para>
        /// <para xml:lang="ru">Загружает список Scheduled Tasks с пагинацией.</para>
        /// </summary>
        private async Task<SimpleTablePagedData<ScheduledTaskRow>> LoadScheduledTasksPaged(SimpleTablePagedFilter filter,
            CancellationToken ct)
        {
            try
            {
                // The table's generic paging, sorting and search filter is mapped into a
                // ScheduledTaskTablePagedFilter that also carries the package and the
                // nested-spaces flag. The enabled and result states are passed as separate
                // arguments.
                var dto = TableDataHelper.ToDto(filter, new ScheduledTaskTablePagedFilter
                {
                    PackageId = _packageId,
                    Recursively = _recursively
                });

                // Cancellable ties the server request to the table's token, so a request replaced
                // by a newer one can be abandoned. The catch filter below lets the resulting
                // OperationCanceledException propagate.
                TablePagedDataUi<ScheduledTaskRow> result = await ScheduledTasksCancelProxy
                        .Cancellable(c => c.GetScheduledTasks(dto,
                            _scheduledTaskEnabledState,
                            _scheduledTaskResultState),
                    ct);

                // Recomputed on every load from the current page only. For example, rows with ids
                // 4, 9 and 12 and statuses Running, Idle and Stopping give [4, 12].
                _activeScheduleIds = result.Data
                    .Where(s => IsStopAction(s.Status))
                    .Select(s => s.ScheduleId)
                    .ToArray();

                return await result.ForSimpleTable();
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // Any other error is toasted, and the table receives an empty page with Total 0
                // instead of an exception.
                await ErrorHelper.ToastError(Js, ex);
                return new SimpleTablePagedData<ScheduledTaskRow> { Data = Array.Empty<ScheduledTaskRow>(), Total = 0 };
            }
        }

        /// <summary>
        /// Each filter handler stores its value before reloading, because Reload calls
        /// LoadScheduledTasksPaged, which reads these fields.
        /// </summary>
        private Task EnabledStateFilterChanged(ScheduledTaskEnabledState state)
        {
            _scheduledTaskEnabledState = state;
            return _table.Reload();
        }

        private Task ResultStateFilterChanged(ScheduledTaskResultState state)
        {
            _scheduledTaskResultState = state;
            return _table.Reload();
        }

        private async Task ShowNestedSpaceItemsChanged(bool isChecked)
        {
            _recursively = isChecked;
            await _table.Reload();
        }

        /// <summary>
        /// Polling step. It stops the timer so a slow request can't overlap the next tick, and the
        /// finally block restarts it even after an early return or an error. For example, with
        /// active ids [4, 12] and statuses {4: Running, 12: Idle}, task 12 has finished, so the
        /// table reloads and the active ids are rebuilt; if both were still Running, nothing
        /// changes.
        /// </summary>
        private async Task OnTimerCallback()
        {
            _timerObj?.Stop();
            try
            {
                var ids = _activeScheduleIds ?? Array.Empty<int>();
                if (ids.Length == 0)
                    return;

                var statuses = await ScheduledTasksController.GetScheduleStatuses(ids);

                if (statuses.Values.Any(status => status == ScheduleStatusUi.Idle))
                    await _table.Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // After Dispose the field is null, so the timer is not restarted.
                _timerObj?.Start();
            }
        }

        /// <summary>
        /// <para xml:lang="en">CSS class for status cell based on result.</para>
        /// <para xml:lang="ru">CSS-класс для ячейки статуса в зависимости от результата.</para>
        /// </summary>
        private string ResultClass(ScheduleResultUi result) => result switch
        {
            ScheduleResultUi.Warning => "scheduled-task-state scheduled-task-state--warning",
            ScheduleResultUi.Error => "scheduled-task-state scheduled-task-state--danger",
            _ => "scheduled-task-state scheduled-task-state--enabled"
        };

        /// <summary>
        /// <para xml:lang="en">Icon CSS class for status cell based on result.</para>
        /// <para xml:lang="ru">CSS-класс иконки для ячейки статуса в зависимости от результата.</para>
        /// </summary>
        private string ResultIcon(ScheduleResultUi result) => result switch
        {
            ScheduleResultUi.Warning => "brilalin-attention",
            ScheduleResultUi.Error => "brilalin-danger",
            _ => "brilalin-check"
        };

        /// <summary>
        /// <para xml:lang="en">CSS class for action state cell based on status.</para>
        /// <para xml:lang="ru">CSS-класс для ячейки состояния действия в зависимости от статуса.</para>
        /// </summary>
        private string StatusClass(ScheduleStatusUi status) => status switch
        {
            ScheduleStatusUi.Running => "scheduled-task-state scheduled-task-state--accent",
            ScheduleStatusUi.Stopping or ScheduleStatusUi.Paused => "scheduled-task-state scheduled-task-state--warning",
            _ => "scheduled-task-state scheduled-task-state--neutral"
        };

        /// <summary>
        /// <para xml:lang="en">Icon CSS class for action state cell based on status.</para>
        /// <para xml:lang="ru">CSS-класс иконки для ячейки состояния действия в зависимости от статуса.</para>
        /// </summary>
        private string StatusIcon(ScheduleStatusUi status) => status switch
        {
            ScheduleStatusUi.Running => "brilalin-arrow-progress",
            ScheduleStatusUi.Stopping => StopIcon,
            ScheduleStatusUi.Paused => "fal fa-pause",
            _ => "brilalin-time"
        };

        /// <summary>
        /// Running and Stopping both count as active. Such rows get the stop button and are polled
        /// by the timer, and a stop request on a Stopping row is presented as a force stop.
        /// </summary>
        private static bool IsStopAction(ScheduleStatusUi status) =>
            status == ScheduleStatusUi.Running || status == ScheduleStatusUi.Stopping;

        private string RunIcon(ScheduleStatusUi status) => IsStopAction(status) ? StopIcon : "fal fa-play";

        /// <summary>
        /// Running offers stop, Stopping offers force stop, and every other status offers run.
        /// </summary>
        private string RunTitle(ScheduleStatusUi status) => status switch
        {
            ScheduleStatusUi.Running => LocalizationHelper.Localize<Index>(this, "StopTask"),
            ScheduleStatusUi.Stopping => LocalizationHelper.Localize<Index>(this, "ForceStopTask"),
            _ => LocalizationHelper.Localize<Index>(this, "RunTask"),
        };

        /// <summary>
        /// Shared by the status icon, the run/stop button and the stop confirmation dialog.
        /// </summary>
        private const string StopIcon = "fal fa-stop";

        /// <summary>
        /// Only stop actions ask for confirmation, while starting runs at once. When the task is
        /// already Stopping, the confirmation uses the force-stop text.
        /// </summary>
        private async Task OnStatusClick(ScheduleStatusUi status, int scheduleId)
        {
            bool isStop = IsStopAction(status);
            string messageKey = status == ScheduleStatusUi.Stopping ? "ConfirmForceStopTask" : "ConfirmStopTask";
            string message = LocalizationHelper.Localize<Index>(this, messageKey);

            if (isStop && !await JsHelper.Confirm(Js,
                message,
                iconClass: StopIcon))
                return;

            try
            {
                // Marking the row and calling StateHasChanged shows its loading state before the
                // server call is awaited.
                _statusChangingScheduleId = scheduleId;
                StateHasChanged();

                var result = isStop
                    ? await ScheduledTasksController.StopSchedule(scheduleId)
                    : await ScheduledTasksController.StartSchedule(scheduleId);

                await ReportActionResult(result);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Cleared and reloaded in finally, so the spinner disappears and the row shows the
                // server's state whether the call succeeded, reported a failure result or threw.
                _statusChangingScheduleId = null;
                await _table.Reload();
            }
        }

        /// <summary>
        /// Success produces no message. AlreadyRunning and NothingToStop show warnings, while
        /// ScheduleNotFound and any other value show errors.
        /// </summary>
        private async Task ReportActionResult(ScheduleActionResultUi result)
        {
            switch (result)
            {
                case ScheduleActionResultUi.Success:
                    break;
                case ScheduleActionResultUi.AlreadyRunning:
                    await JsHelper.ToastWarning(Js,
                        message: LocalizationHelper.Localize<Index>(this, "Warning_AlreadyRunning"));
                    break;
                case ScheduleActionResultUi.NothingToStop:
                    await JsHelper.ToastWarning(Js,
                        message: LocalizationHelper.Localize<Index>(this, "Warning_NothingToStop"));
                    break;
                case ScheduleActionResultUi.ScheduleNotFound:
                    await JsHelper.ToastError(Js,
                        message: LocalizationHelper.Localize<Index>(this, "Error_ScheduleNotFound"));
                    break;
                default:
                    await JsHelper.ToastError(Js,
                        message: LocalizationHelper.Localize<Index>(this, "Error_ActionFailed"));
                    break;
            }
        }

        /// <summary>
        /// Downloads the last result as auditLog.txt. A present id fetches that audit log record
        /// and a null id uses a new empty AuditLogRow; AuditLogDataPresentationHelper then
        /// serializes the row and CommonJs saves it.
        /// </summary>
        private async Task SaveAsFile(long? recordId)
        {
            AuditLogRow? selectedRow = recordId != null
                ? await AuditLogController.GetAuditLogRecord(recordId.Value)
                : new AuditLogRow();

            await CommonJs.SaveAs("auditLog.txt",
                AuditLogDataPresentationHelper.GetAuditLogRowExtUnsafeRelaxedJsonEscaping(selectedRow));
        }

        /// <summary>
        /// Does nothing until the modal reference exists. Otherwise it loads the record, or an
        /// empty row for a null id, into _selectedAuditLogRow, which the modal receives as a
        /// parameter, and then opens the dialog.
        /// </summary>
        private async Task ShowTaskModal(long? recordId)
        {
            if (_taskModal == null)
                return;

            _selectedAuditLogRow = recordId != null
                ? await AuditLogController.GetAuditLogRecord(recordId.Value)
                : new AuditLogRow();

            await _taskModal.OpenDialog();
            _isLoadingSelectedAuditLogRowDetails = false;
        }

        /// <summary>
        /// The table reloads in finally, so after both a successful and a failed toggle the switch
        /// shows the value from the server instead of the one set locally through ValueChanged.
        /// </summary>
        private async Task DisableOrEnableSchedule(ScheduledTaskRow schedule, bool enable)
        {
            try
            {
                await ScheduledTasksController.DisableOrEnableSchedule(schedule.ScheduleId, enable);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                await _table.Reload();
            }
        }

        /// <summary>
        /// <para xml:lang="en">Redirects to create task page with parameters from job.</para>
        /// <para xml:lang="ru">Перенаправляет на страницу создания задачи с параметрами из задачи.</para>
        /// </summary>
        private void RedirectToCopyTask(int scheduleId)
        {
            // Same edit target as BuildViewTaskUrl, with a TargetAction of Copy added.
            NavigationManagerHelper.RedirectTo(Nav, UrlInfo.BuildUrl(
                Control.ScheduledTasks_Edit,
                userId: UserId,
                packageId: PackageId,
                queryParams: new QueryParams
                {
                    { QueryParam.ScheduledTasks_ScheduleId, scheduleId.ToString() },
                    { QueryParam.ScheduledTasks_TargetAction, "Copy" }
                }));
        }

        /// <summary>
        /// <para xml:lang="en">Exports all scheduled tasks to Excel file</para>
        /// <para xml:lang="ru">Экспортирует все запланированные задачи в Excel файл</para>
        /// </summary>
        private async Task ExportToExcel()
        {
            try
            {
                // Setting the flag and re-rendering disables the export button before the request
                // starts.
                _isExporting = true;
                StateHasChanged();

                // Sends the same package, nested flag and state filters as the table, plus the
                // table's visible columns; no paging or search values are set here. If the table
                // hasn't been captured yet, the visible columns are null.
                var filter = new ScheduledTaskTablePagedFilter
                {
                    PackageId = _packageId,
                    Recursively = _recursively,
                    VisibleColumns = _table?.GetVisibleColumnProperties(),
                };

                var excelData = await ScheduledTasksController.ExportScheduledTasks(
                    filter,
                    _scheduledTaskEnabledState,
                    _scheduledTaskResultState
                );

                // Null or zero-length data means there is nothing to export, and this is reported
                // as a warning instead of saving an empty file.
                if (excelData == null || excelData.Length == 0)
                {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<Index>(this, "NoDataToExport"));
                    return;
                }

                await CommonJs.SaveAs("ScheduledTasks.xlsx", excelData);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Always reset, including after the early return when there is no data.
                _isExporting = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Disposes the timer and nulls the field, which ends polling; a callback that is already
        /// running finishes but does not restart the timer.
        /// </summary>
        public void Dispose()
        {
            _timerObj?.Dispose();
            _timerObj = null;
        }
    }
}
