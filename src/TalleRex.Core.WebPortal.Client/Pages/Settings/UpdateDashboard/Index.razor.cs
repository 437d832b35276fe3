/*
 * Settings page for running server upgrades. Reload gathers maintenance state, notification
 * emails, the latest version, server machines and warning thresholds. BuildRenderTree turns these
 * fields into per-server cards with upgrade, log and select controls. Two repeating timers poll in
 * the background: one refreshes maintenance mode every 5 seconds, and the other runs LoadProgress
 * every 10 seconds while an update exists. Upgrade controls are enabled only when maintenance mode
 * is On. The _disposed flag is checked after awaits and in timer callbacks so that nothing
 * restarts once the page has been torn down.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Timer = System.Timers.Timer;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.UpdateDashboard
{
    #nullable disable
    /// <summary>
    /// Implements both IAsyncDisposable and IDisposable. DisposeAsync delegates to Dispose for the
    /// timers and also releases CommonJs.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/update-dashboard/index")]
    public class Index : ComponentBase, IAsyncDisposable, IDisposable
    {
        /// <summary>
        /// Used only to read the free-space warning percentage. Every other server call goes
        /// through UpdateDashboardProxy.
        /// </summary>
        [Inject]
        private ISystemSettingsController SystemSettingsController { get; set; }

        /// <summary>
        /// Handles all server calls for maintenance mode, updates, logs, emails and version
        /// information.
        /// </summary>
        [Inject]
        private IUpdateDashboardController UpdateDashboardProxy { get; set; }

        /// <summary>
        /// Provides SaveAs for log downloads. It is disposed together with this page in
        /// DisposeAsync.
        /// </summary>
        [Inject]
        private CommonJS CommonJs { get; set; }

        /// <summary>
        /// Passed to JsHelper and ErrorHelper for spinners, toasts and the confirm dialog.
        /// </summary>
        [Inject]
        private IJSRuntime JS { get; set; }

        /// <summary>
        /// Set by reference capture during rendering. LoadProgress refreshes it after a finished
        /// update that flagged the dashboard for reload.
        /// </summary>
        private LogsPanel _logsPanel;

        /// <summary>
        /// Set by reference capture during rendering. Reload uses it for non-fatal warnings, such
        /// as a failed latest-version lookup.
        /// </summary>
        private MessageBox _messageBox;

        /// <summary>
        /// Two-way bound to the email text input and passed to SchedulePanel. It is saved by
        /// UpdateEmails and saved again every time an upgrade starts.
        /// </summary>
        private string _emails = string.Empty;

        /// <summary>
        /// Null until Reload succeeds. While it is null, the page shows a spinner instead of the
        /// maintenance and server controls.
        /// </summary>
        private ServerMachineUi[] _servers;

        /// <summary>
        /// Starts as an empty array so the Any and Length checks during rendering need no null
        /// test. It is refetched only while the mode is Starting.
        /// </summary>
        private string[] _runningTasks = new string[0];

        private MaintenanceModeUi _maintenanceMode;

        /// <summary>
        /// Stays null or empty when the version lookup fails. In that case the build date, the
        /// component-version check and the version row are skipped.
        /// </summary>
        private string _latestVersion;

        private DateTime? _buildDate;

        /// <summary>
        /// Free-space threshold in percent. Servers below it get the yellow Upgrade button with a
        /// free-space tooltip.
        /// </summary>
        private double _updateDashboardWarningMessagePercentage;

        private string _appServicePlanSku;

        /// <summary>
        /// True only when the plan SKU is F1 or D1, ignoring case. It controls the warning banner
        /// at the top.
        /// </summary>
        private bool _showLimitedPlanWarning;

        /// <summary>
        /// Repeats every 5000 ms once started. Each tick calls RefreshMaintenanceMode silently.
        /// </summary>
        private Timer _maintenanceTimer = new Timer(5000);

        /// <summary>
        /// Repeats every 10000 ms while an update is running. LoadProgress stops it once no update
        /// task remains.
        /// </summary>
        private readonly Timer _updateTimer = new Timer(10000);

        /// <summary>
        /// Holds PrimaryServerId values. Update Selected stays disabled while the array is empty.
        /// </summary>
        private int[] _selectedIds = new int[0];

        private bool _allSelected = false;

        /// <summary>
        /// Sent to the server with each UpgradeServer call. It is bound to the first checkbox in
        /// the maintenance section.
        /// </summary>
        private bool _autoDisableMode = true;

        private bool _verboseServerCheck = true;

        /// <summary>
        /// Set by LoadProgress. While true, it disables most buttons and shows the progress banner
        /// and the Force Stop button.
        /// </summary>
        private bool _upgradeInProgress = false;

        /// <summary>
        /// Localized text in the progress banner. LoadProgress switches it between the in-progress
        /// and waiting-for-tasks messages.
        /// </summary>
        private string _upgradeLabel = "";

        /// <summary>
        /// Captured from the LongTimeTasks component, which is rendered whenever _servers is
        /// loaded. EnableMaintenanceMode calls it to pause tasks before turning maintenance on.
        /// </summary>
        private LongTimeTasks _longTimeTasks;

        /// <summary>
        /// Set first thing in Dispose. Every timer start and timer callback checks it so nothing
        /// runs after teardown.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// True for both Off and Starting, so upgrading requires the mode to be fully On.
        /// </summary>
        private bool IsUpgradeDisabled => _maintenanceMode != MaintenanceModeUi.On;

        /// <summary>
        /// Checking Select All picks only servers that are not on the latest version and not marked
        /// unavailable. Unchecking clears the whole selection. Example: for servers on the latest
        /// version, on an older version, and on an older but unavailable version, only the second
        /// server's id is selected.
        /// </summary>
        private void AllSelectedChanged(bool value)
        {
            _allSelected = value;
            if (!value)
            {
                _selectedIds = new int[0];
            }
            else
            {
                _selectedIds = _servers
                    .Where(x => x.PrimaryServerVersion != _latestVersion && !x.UpdateUnavailable)
                    .Select(x => x.PrimaryServerId)
                    .ToArray();
            }
        }

        /// <summary>
        /// Except and Union keep the array free of duplicates, so repeated events for the same id
        /// change nothing. _allSelected becomes true only when the number of selected ids equals
        /// the total number of servers. Example: with 3 servers and 2 selected ids, it stays false.
        /// </summary>
        private void ItemSelectedChanged(int serverId, bool value)
        {
            if (!value)
            {
                _selectedIds = _selectedIds.Except(new[] { serverId }).ToArray();
            }
            else
            {
                _selectedIds = _selectedIds.Union(new[] { serverId }).ToArray();
            }

            _allSelected = (_selectedIds.Length == _servers.Length);
        }

        /// <summary>
        /// Fetches everything the page shows, in order, under one spinner. If any call except the
        /// latest-version lookup throws, the remaining fields are left as they were and an error
        /// toast appears. The spinner is released in finally either way.
        /// </summary>
        private async Task Reload()
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                await RefreshMaintenanceMode();
                _emails = await UpdateDashboardProxy.GetEmailsNotification();
                // A failed latest-version lookup only produces a warning in the message box, and
                // loading continues with _latestVersion unchanged.
                try
                {
                    _latestVersion = await UpdateDashboardProxy.GetLatestVersionNumber();
                }
                catch (ApiException ex)
                {
                    _messageBox.ShowMessage(MessageBoxType.Warning, ex.Message);
                }

                // The build date and the mixed-component-version warning depend on a known latest
                // version, so both are skipped when it is empty.
                if (!string.IsNullOrEmpty(_latestVersion))
                {
                    _buildDate = await UpdateDashboardProxy.GetBuildDate(_latestVersion);
                    if (await UpdateDashboardProxy.AnyComponentDifferentVersion())
                    {
                        _messageBox.ShowMessage(MessageBoxType.Warning,
                            LocalizationHelper.Localize<Index>(this, "ComponentDifferentVersion"));
                    }
                }

                // ResetCache is called before the server list is fetched.
                await UpdateDashboardProxy.ResetCache();
                _servers = await UpdateDashboardProxy.GetServerMachines();
                _verboseServerCheck = await UpdateDashboardProxy.GetVerboseServerCheck();
                _updateDashboardWarningMessagePercentage = await SystemSettingsController.GetUpdateDashboardWarningMessagePercentage();
                _appServicePlanSku = await UpdateDashboardProxy.GetAppServicePlanSku();
                // Example: a SKU of "f1" matches F1 ignoring case and shows the banner, while an
                // empty or null SKU never does.
                _showLimitedPlanWarning =
                    !string.IsNullOrEmpty(_appServicePlanSku) &&
                    (_appServicePlanSku.Equals("F1", StringComparison.OrdinalIgnoreCase) ||
                     _appServicePlanSku.Equals("D1", StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                // ShowSpinner may return null, so disposal is guarded. The same pattern repeats in
                // every spinner-wrapped handler below.
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Subscribes both timer handlers before loading so they are ready when started. The
        /// maintenance timer always starts after the first load. The update timer starts only if an
        /// update was already running when the page opened and LoadProgress reports it still
        /// running. The _disposed checks cover navigation away during any of these awaits.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // The async lambda runs as a void event handler. Silent mode makes
                // RefreshMaintenanceMode swallow its own errors without a toast.
                _maintenanceTimer.Elapsed += async (sender, eventArgs) =>
                {
                    if (!_disposed)
                    {
                        await RefreshMaintenanceMode(true);
                    }
                };

                // LoadProgress catches every exception itself, so this handler never throws.
                _updateTimer.Elapsed += async (sender, eventArgs) =>
                {
                    if (!_disposed)
                    {
                        await LoadProgress();
                    }
                };

                await Reload();
                if (!_disposed)
                {
                    _maintenanceTimer.Start();
                }

                // The || short-circuits, so IsUpdateTaskCreated is queried only when no scheduled
                // update is executing.
                if (!_disposed && (await UpdateDashboardProxy.IsScheduleUpdateExecuting() ||
                                   await UpdateDashboardProxy.IsUpdateTaskCreated()))
                {
                    if (await LoadProgress())
                    {
                        if (!_disposed)
                        {
                            _updateTimer.Start();
                        }
                    }
                }
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                if (!_disposed)
                {
                    await ErrorHelper.ToastError(JS, ex);
                }
            }
        }

        /// <summary>
        /// Downloads a server's installation log as a file through CommonJs.SaveAs. A null name
        /// falls back to a fixed file name, and a null content becomes an empty file.
        /// </summary>
        private async Task ShowLog(int serverId)
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                var log = await UpdateDashboardProxy.GetInstallationLog(serverId);

                await CommonJs.SaveAs(
                    log.Name ?? "CYNEDEXInstallation.log.txt",
                    log.Content ?? "");
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Runs the synchronous cleanup first so the timers stop before the JS helper is released.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            Dispose();

            await CommonJs.DisposeAsync();
        }

        /// <summary>
        /// Setting _disposed before stopping the timers makes any callback already in flight skip
        /// its work. The timers are stopped and then disposed.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            _maintenanceTimer.Stop();
            _updateTimer.Stop();

            _maintenanceTimer.Dispose();
            _updateTimer.Dispose();
        }

        #region Handlers

        /// <summary>
        /// Saves the current contents of the email input and shows a success toast. Failures show
        /// an error toast instead.
        /// </summary>
        private async Task UpdateEmails()
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                await UpdateDashboardProxy.UpdateEmails(_emails);
                await JsHelper.ToastSuccess(JS);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Updates the local flag before calling the server. If the call fails, an error toast
        /// appears but the checkbox keeps the new value.
        /// </summary>
        private async Task OnVerboseServerCheckChanged(bool value)
        {
            _verboseServerCheck = value;
            try
            {
                await UpdateDashboardProxy.SetVerboseServerCheck(value);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// Starts one upgrade for every currently selected server id.
        /// </summary>
        private async Task UpdateSelected()
        {
            await UpgradeServer(_selectedIds);
        }

        /// <summary>
        /// With silent set, as from the timer, no spinner is shown and errors are dropped without a
        /// toast. StateHasChanged is called explicitly because timer callbacks are not component
        /// events and do not trigger a re-render on their own.
        /// </summary>
        private async Task RefreshMaintenanceMode(bool silent = false)
        {
            var spinner = silent ? null : await JsHelper.ShowSpinner(JS);
            try
            {
                _maintenanceMode = await UpdateDashboardProxy.GetMaintenanceMode();
                // Running tasks are shown only while maintenance is Starting, so they are fetched
                // only in that state.
                if (_maintenanceMode == MaintenanceModeUi.Starting)
                {
                    _runningTasks = await UpdateDashboardProxy.GetRunningTasks();
                }

                StateHasChanged();
            }
            catch (Exception ex)
            {
                if (!silent)
                {
                    await ErrorHelper.ToastError(JS, ex);
                }
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Pauses long-running tasks through the LongTimeTasks component before asking the server
        /// to enable maintenance. It then starts the maintenance timer so the page follows the mode
        /// changes. A failure at any step skips the remaining steps.
        /// </summary>
        private async Task EnableMaintenanceMode()
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                await _longTimeTasks.PauseLongTimeTasks();

                if (!_disposed)
                {
                    _maintenanceTimer.Start();
                }

                await UpdateDashboardProxy.EnableMaintenanceMode();
                await RefreshMaintenanceMode();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Makes sure the maintenance timer is running, asks the server to disable maintenance,
        /// then refreshes the mode under this handler's spinner.
        /// </summary>
        private async Task DisableMaintenanceMode()
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                if (!_disposed)
                {
                    _maintenanceTimer.Start();
                }

                await UpdateDashboardProxy.DisableMaintenanceMode();
                await RefreshMaintenanceMode();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// The spinner is already showing while the confirm dialog is open. Tasks are cleared and
        /// the mode refreshed only when the user confirms.
        /// </summary>
        private async Task ForceClearTasks()
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                if (await JsHelper.Confirm(JS, LocalizationHelper.Localize<Index>(this, "ForceClearTasksConfirm")))
                {
                    await UpdateDashboardProxy.ForceClearCurrentTasks();
                    await RefreshMaintenanceMode();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// First refuses to start when a scheduled update is executing or an update task already
        /// exists, showing a warning toast. If that check itself fails, an error toast appears and
        /// nothing starts. Otherwise it starts the upgrade with the auto-disable flag, saves the
        /// emails, starts polling, loads progress once, and finally calls UpgradeAzure. A throw at
        /// any step skips the later ones. For example, if saving the emails fails, the update timer
        /// is never started.
        /// </summary>
        private async Task UpgradeServer(int[] serverId)
        {
            try
            {
                if (await UpdateDashboardProxy.IsScheduleUpdateExecuting() ||
                    await UpdateDashboardProxy.IsUpdateTaskCreated())
                {
                    await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<Index>(this, "UpdateServerTaskExist"));
                    return;
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "ServerUpdateError"));
                return;
            }

            // The spinner covers only the second phase. The pre-check runs without one.
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                await UpdateDashboardProxy.UpgradeServer(serverId, _autoDisableMode);
                await UpdateDashboardProxy.UpdateEmails(_emails);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "ServerUpdateStarted"));
                _updateTimer.Start();
                await LoadProgress();
                await UpdateDashboardProxy.UpgradeAzure();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "ServerUpdateError"));
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Asks the server to force-stop the running update and toasts success or the update-error
        /// message. The progress state itself is updated later by LoadProgress.
        /// </summary>
        private async Task ForceStop()
        {
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                await UpdateDashboardProxy.ForceStop();
                await JsHelper.ToastSuccess(JS);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "ServerUpdateError"));
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Returns true while an update is still running, and also on any exception, so callers
        /// keep polling. When nothing is running, it stops the update timer and clears the
        /// in-progress state. If the server flags the dashboard as needing an update, it also
        /// reloads the page data, refreshes the logs and clears that flag. It then shows the
        /// completion toast and returns false.
        /// </summary>
        private async Task<bool> LoadProgress()
        {
            try
            {
                if (await UpdateDashboardProxy.IsScheduleUpdateExecuting() ||
                    await UpdateDashboardProxy.IsUpdateTaskCreated())
                {
                    _upgradeInProgress = true;
                    _upgradeLabel = LocalizationHelper.Localize<Index>(this, "UpdateInProgress");

                    // IsScheduleUpdateExecuting is queried a second time here. The label changes
                    // to the waiting message only when a scheduled update is executing and
                    // maintenance mode is not yet On.
                    if (await UpdateDashboardProxy.IsScheduleUpdateExecuting() &&
                        await UpdateDashboardProxy.GetMaintenanceMode() != MaintenanceModeUi.On)
                    {
                        _upgradeLabel = LocalizationHelper.Localize<Index>(this, "UpdateWaitingRunningTasks");
                    }

                    return true;
                }
                else
                {
                    try
                    {
                        // Polling stops before the possibly long reload. The finally block clears
                        // the in-progress flag and re-renders even if the reload throws.
                        _updateTimer.Stop();

                        if (await UpdateDashboardProxy.GetNeedUpdateDashboard())
                        {
                            await Reload();
                            await _logsPanel.Refresh();
                            await UpdateDashboardProxy.SetNeedUpdateDashboard(false);
                        }
                    }
                    finally
                    {
                        _upgradeInProgress = false;
                        StateHasChanged();
                    }

                    await JsHelper.ToastSuccess(JS,
                        LocalizationHelper.Localize<Index>(this, "UpdateCompleted"), null, 0);
                    return false;
                }
            }
            catch
            {
                return true;
            }
        }

        #endregion

        #region Template

        /// <summary>
        /// Hand-written render tree for the page. Sequence numbers are fixed literals tied to each
        /// source position, which Blazor's diffing relies on. Inside loops, the same numbers repeat
        /// for every item.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.UpdateDashboard_Index);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                // The message box is rendered unconditionally so its reference exists for Reload's
                // warnings.
                content.OpenComponent<MessageBox>(3);
                content.AddComponentParameter(4, "Class", "mb-3");
                content.AddComponentReferenceCapture(5, value => _messageBox = (MessageBox)value);
                content.CloseComponent();

                // Banner for the F1 or D1 plan case, with the SKU inserted into the localized
                // title.
                if (_showLimitedPlanWarning)
                {
                    content.OpenElement(6, "div");
                    content.AddAttribute(7, "class", "alert alert-warning mb-3");
                    content.AddAttribute(8, "role", "alert");
                    content.OpenElement(10, "strong");
                    content.AddContent(12, LocalizationHelper.LocalizeFormat<Index>(this, "LimitedAppServicePlanWarningTitle", new object[] { _appServicePlanSku }));
                    content.CloseElement();
                    content.OpenElement(14, "div");
                    content.AddContent(16, LocalizationHelper.Localize<Index>(this, "LimitedAppServicePlanWarningBody"));
                    content.CloseElement();
                    content.CloseElement();
                }

                // Until the server list has loaded, only a spinner appears here. The schedule and
                // logs panels below still render.
                if (_servers == null)
                {
                    content.OpenComponent<Spinner>(17);
                    content.AddComponentParameter(18, "Class", "d-block mb-2 ml-2");
                    content.CloseComponent();
                }
                else
                {
                    // The status text has three states: Off, Starting with the list of running
                    // tasks or a no-tasks message, and any other value shown as enabled.
                    if (_maintenanceMode == MaintenanceModeUi.Off)
                    {
                        content.AddContent(19, LocalizationHelper.Localize<Index>(this, "MaintenanceModeIsDisabled"));
                    }
                    else if (_maintenanceMode == MaintenanceModeUi.Starting)
                    {
                        content.OpenComponent<Spinner>(20);
                        content.AddComponentParameter(21, "Class", "mr-2");
                        content.CloseComponent();
                        content.AddContent(22, LocalizationHelper.LocalizeFormat<Index>(this, "MaintenanceModeIsStarting", new object[]
                        {
                            _runningTasks.Any()
                                ? string.Join(", ", _runningTasks)
                                : LocalizationHelper.Localize<Index>(this, "NoRunningTasks")
                        }));
                    }
                    else
                    {
                        content.AddContent(23, LocalizationHelper.Localize<Index>(this, "MaintenanceIsEnabled"));
                    }

                    // Force Clear Tasks appears only when maintenance is not Off and running tasks
                    // are known.
                    if (_maintenanceMode != MaintenanceModeUi.Off && _runningTasks.Length != 0)
                    {
                        content.OpenComponent<Button>(24);
                        content.AddComponentParameter(25, "Class", "d-block mt-4 mb-4");
                        content.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, ForceClearTasks));
                        content.AddComponentParameter(27, "Disabled", _upgradeInProgress);
                        content.AddAttribute(28, "ChildContent", (RenderFragment)(inner =>
                            inner.AddContent(29, LocalizationHelper.Localize<Index>(this, "ForceClearTasks"))));
                        content.CloseComponent();
                    }

                    // LongTimeTasks is always rendered in this branch and only hidden via Visible.
                    // This keeps _longTimeTasks set for EnableMaintenanceMode.
                    content.OpenComponent<LongTimeTasks>(30);
                    content.AddComponentParameter(31, "Visible", _maintenanceMode == MaintenanceModeUi.Starting);
                    content.AddComponentReferenceCapture(32, value => _longTimeTasks = (LongTimeTasks)value);
                    content.CloseComponent();

                    // The auto-disable choice is held only in _autoDisableMode until an upgrade
                    // sends it. It is locked while an update runs.
                    content.OpenComponent<CheckBox>(33);
                    content.AddComponentParameter(34, "Class", "d-block mt-4 mb-4");
                    content.AddComponentParameter(35, "Label", LocalizationHelper.Localize<Index>(this, "DisableMaintenanceMode"));
                    content.AddComponentParameter(36, "Disabled", _upgradeInProgress);
                    content.AddComponentParameter(37, "Checked", _autoDisableMode);
                    content.AddComponentParameter(38, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _autoDisableMode = value));
                    content.CloseComponent();

                    // Unlike the other controls, the verbose check is written to the server
                    // immediately on every change.
                    content.OpenComponent<CheckBox>(40);
                    content.AddComponentParameter(41, "Class", "d-block mt-2 mb-4");
                    content.AddComponentParameter(42, "Label", LocalizationHelper.Localize<Index>(this, "VerboseServerCheck"));
                    content.AddComponentParameter(43, "Checked", _verboseServerCheck);
                    content.AddComponentParameter(44, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnVerboseServerCheckChanged));
                    content.CloseComponent();

                    // Shows Enable only when the mode is Off. In Starting and On it shows Cancel
                    // instead.
                    if (_maintenanceMode == MaintenanceModeUi.Off)
                    {
                        content.OpenComponent<Button>(45);
                        content.AddComponentParameter(46, "Class", "d-block mt-4 mb-4");
                        content.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create(this, EnableMaintenanceMode));
                        content.AddComponentParameter(48, "Disabled", _upgradeInProgress);
                        content.AddAttribute(49, "ChildContent", (RenderFragment)(inner =>
                            inner.AddContent(50, LocalizationHelper.Localize<Index>(this, "Enable"))));
                        content.CloseComponent();
                    }
                    else
                    {
                        content.OpenComponent<Button>(51);
                        content.AddComponentParameter(52, "Class", "d-block mt-4 mb-4");
                        content.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, DisableMaintenanceMode));
                        content.AddComponentParameter(54, "Disabled", _upgradeInProgress);
                        content.AddAttribute(55, "ChildContent", (RenderFragment)(inner =>
                            inner.AddContent(56, LocalizationHelper.Localize<Index>(this, "CancelMaintenanceMode"))));
                        content.CloseComponent();
                    }

                    // The version row appears only when a latest version is known. The build date
                    // is appended in parentheses when one was returned.
                    if (!string.IsNullOrEmpty(_latestVersion))
                    {
                        content.OpenElement(57, "div");
                        content.AddAttribute(58, "class", "row pl-3 mt-4 mb-4");
                        content.OpenComponent<EditorWithLabel>(60);
                        content.AddComponentParameter(61, "Label", LocalizationHelper.Localize<Index>(this, "LastVersion"));
                        content.AddAttribute(62, "ChildContent", (RenderFragment)(inner =>
                        {
                            inner.OpenElement(63, "span");
                            inner.AddContent(65, _latestVersion);
                            inner.CloseElement();
                            inner.AddMarkupContent(66, "&nbsp;");
                            if (_buildDate.HasValue)
                            {
                                inner.OpenElement(67, "span");
                                inner.AddContent(69, "(");
                                inner.AddContent(70, _buildDate);
                                inner.AddContent(71, ")");
                                inner.CloseElement();
                            }
                        }));
                        content.CloseComponent();
                        content.CloseElement();
                    }

                    // Progress banner with a spinner and the label that LoadProgress sets.
                    if (_upgradeInProgress)
                    {
                        content.OpenElement(72, "div");
                        content.AddAttribute(73, "class", "row pl-3 mt-4 mb-4 text-center");
                        content.OpenElement(75, "h4");
                        content.AddAttribute(76, "class", "w-100");
                        content.OpenComponent<Spinner>(78);
                        content.AddComponentParameter(79, "Class", "mr-2");
                        content.AddComponentParameter(80, "IconClass", "fa-lg");
                        content.CloseComponent();
                        content.AddContent(81, _upgradeLabel);
                        content.CloseElement();
                        content.CloseElement();
                    }

                    // Email input and its save button. Edits reach the server only through this
                    // button or when an upgrade starts.
                    content.OpenElement(82, "div");
                    content.AddAttribute(83, "class", "row pl-3 mt-4 mb-4");
                    content.OpenComponent<EditorWithLabel>(85);
                    content.AddComponentParameter(86, "Label", LocalizationHelper.Localize<Index>(this, "EmailNotifications"));
                    content.AddAttribute(87, "ChildContent", (RenderFragment)(inner =>
                    {
                        inner.OpenElement(88, "div");
                        inner.AddAttribute(89, "class", "d-flex flex-row");
                        inner.OpenElement(91, "div");
                        inner.OpenComponent<TrailingIconWrapper>(93);
                        inner.AddComponentParameter(94, "IconClass", "fas fa-envelope");
                        inner.AddAttribute(95, "ChildContent", (RenderFragment)(wrapper =>
                        {
                            wrapper.OpenComponent<TextInput<string>>(96);
                            wrapper.AddComponentParameter(97, "Value", _emails);
                            wrapper.AddComponentParameter(98, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emails = value));
                            wrapper.CloseComponent();
                        }));
                        inner.CloseComponent();
                        inner.CloseElement();
                        inner.OpenElement(100, "div");
                        inner.AddAttribute(101, "class", "pl-2");
                        inner.OpenComponent<Button>(103);
                        inner.AddComponentParameter(104, "OnClick", EventCallback.Factory.Create(this, UpdateEmails));
                        inner.AddAttribute(105, "ChildContent", (RenderFragment)(label =>
                            label.AddContent(106, LocalizationHelper.Localize<Index>(this, "UpdateEmails"))));
                        inner.CloseComponent();
                        inner.CloseElement();
                        inner.CloseElement();
                    }));
                    content.CloseComponent();
                    content.CloseElement();

                    // Update Selected requires maintenance On, no running update and at least one
                    // selected server.
                    content.OpenElement(108, "div");
                    content.AddAttribute(109, "class", "row pl-3 mt-4 mb-4");
                    content.OpenComponent<Button>(111);
                    content.AddComponentParameter(112, "OnClick", EventCallback.Factory.Create(this, UpdateSelected));
                    content.AddComponentParameter(113, "Class", "mr-2 btn-update-blue");
                    content.AddComponentParameter(114, "Style", ButtonStyle.Success);
                    content.AddComponentParameter(115, "Disabled", IsUpgradeDisabled || _upgradeInProgress || _selectedIds.Length == 0);
                    content.AddAttribute(116, "ChildContent", (RenderFragment)(inner =>
                        inner.AddContent(117, LocalizationHelper.Localize<Index>(this, "UpdateSelected"))));
                    content.CloseComponent();

                    // Force Stop is offered only while an update is in progress.
                    if (_upgradeInProgress)
                    {
                        content.OpenComponent<Button>(118);
                        content.AddComponentParameter(119, "Class", "mr-2");
                        content.AddComponentParameter(120, "Style", ButtonStyle.Danger);
                        content.AddComponentParameter(121, "OnClick", EventCallback.Factory.Create(this, ForceStop));
                        content.AddAttribute(122, "ChildContent", (RenderFragment)(inner =>
                            inner.AddContent(123, LocalizationHelper.Localize<Index>(this, "ForceStop"))));
                        content.CloseComponent();
                    }

                    // Select All is locked unless maintenance is On and no update is running.
                    content.OpenComponent<CheckBox>(124);
                    content.AddComponentParameter(125, "Class", "mt-2");
                    content.AddComponentParameter(126, "Label", LocalizationHelper.Localize<Index>(this, "SelectAll"));
                    content.AddComponentParameter(127, "Checked", _allSelected);
                    content.AddComponentParameter(128, "CheckedChanged", EventCallback.Factory.Create<bool>(this, AllSelectedChanged));
                    content.AddComponentParameter(129, "Disabled", IsUpgradeDisabled || _upgradeInProgress);
                    content.CloseComponent();
                    content.CloseElement();

                    content.OpenElement(131, "div");
                    content.AddAttribute(132, "class", "row");
                    content.OpenElement(134, "div");
                    content.AddAttribute(135, "class", "col-xl-12 d-flex flex-wrap");
                    // One 400px card per server, with a header line for each of its components.
                    foreach (var server in _servers)
                    {
                        content.OpenElement(137, "div");
                        content.AddAttribute(138, "class", "card border mb-4 mr-4");
                        content.AddAttribute(139, "style", "width: 400px");

                        foreach (var component in server.Components)
                        {
                            content.OpenElement(141, "div");
                            content.AddAttribute(142, "class", "card-header bg-trans-gradient py-2 pr-2 d-flex align-items-center flex-wrap");
                            content.OpenElement(144, "div");
                            content.AddAttribute(145, "class", "card-title text-white");
                            // A component with id 0 is shown as plain text. Any other id links to
                            // the server edit page with that id as a query parameter.
                            if (component.Id == 0)
                            {
                                content.OpenElement(147, "span");
                                content.AddContent(149, component.FullName);
                                content.CloseElement();
                            }
                            else
                            {
                                content.OpenElement(150, "a");
                                content.AddAttribute(151, "class", "text-white");
                                content.AddAttribute(152, "href", UrlInfo.BuildUrl(Control.Servers_EditServer, null, null, null,
                                    new QueryParams { { QueryParam.Servers_All_ServerId, $"{component.Id}" } }));
                                content.AddContent(154, component.FullName);
                                content.CloseElement();
                            }
                            content.CloseElement();
                            content.CloseElement();
                        }

                        content.OpenElement(155, "div");
                        content.AddAttribute(156, "class", "card-body");
                        // Servers marked unavailable get an empty card body with no upgrade, log
                        // or select controls.
                        if (!server.UpdateUnavailable)
                        {
                            // The comparison is strict. Example: with a threshold of 10, a server
                            // at 7.5% free gets the yellow button and tooltip, while one at
                            // exactly 10% gets the green button.
                            if (server.ServerFreeSpacePercents < _updateDashboardWarningMessagePercentage)
                            {
                                content.OpenComponent<Tooltip>(158);
                                content.AddComponentParameter(159, "Title", string.Format(LocalizationHelper.Localize<Index>(this, "AvailableSpace"), server.ServerFreeSpacePercents));
                                content.AddComponentParameter(160, "Placement", TooltipPlacement.Top);
                                content.AddAttribute(161, "ChildContent", (RenderFragment)(inner =>
                                {
                                    inner.OpenComponent<Button>(162);
                                    inner.AddComponentParameter(163, "Class", "mr-2 btn-update-yellow");
                                    inner.AddComponentParameter(164, "Style", ButtonStyle.Success);
                                    inner.AddComponentParameter(165, "Disabled", IsUpgradeDisabled || _upgradeInProgress);
                                    // Each foreach iteration has its own server variable, so every
                                    // button upgrades only its own server.
                                    inner.AddComponentParameter(166, "OnClick", EventCallback.Factory.Create(this, () => UpgradeServer(new[] { server.PrimaryServerId })));
                                    inner.AddAttribute(167, "ChildContent", (RenderFragment)(label =>
                                        label.AddContent(168, LocalizationHelper.Localize<Index>(this, "Upgrade"))));
                                    inner.CloseComponent();
                                }));
                                content.CloseComponent();
                            }
                            else
                            {
                                content.OpenComponent<Button>(169);
                                content.AddComponentParameter(170, "Class", "mr-2 btn-update-green");
                                content.AddComponentParameter(171, "Style", ButtonStyle.Success);
                                content.AddComponentParameter(172, "Disabled", IsUpgradeDisabled || _upgradeInProgress);
                                content.AddComponentParameter(173, "OnClick", EventCallback.Factory.Create(this, () => UpgradeServer(new[] { server.PrimaryServerId })));
                                content.AddAttribute(174, "ChildContent", (RenderFragment)(label =>
                                    label.AddContent(175, LocalizationHelper.Localize<Index>(this, "Upgrade"))));
                                content.CloseComponent();
                            }

                            content.OpenComponent<Button>(176);
                            content.AddComponentParameter(177, "OnClick", EventCallback.Factory.Create(this, () => ShowLog(server.PrimaryServerId)));
                            content.AddAttribute(178, "ChildContent", (RenderFragment)(label =>
                                label.AddContent(179, LocalizationHelper.Localize<Index>(this, "LatestLog"))));
                            content.CloseComponent();

                            content.OpenComponent<CheckBox>(181);
                            content.AddComponentParameter(182, "Class", "d-block mt-2");
                            content.AddComponentParameter(183, "Label", LocalizationHelper.Localize<Index>(this, "Select"));
                            // Checked state is recomputed from _selectedIds on each render.
                            // Servers already on the latest version cannot be selected.
                            content.AddComponentParameter(184, "Checked", _selectedIds.Contains(server.PrimaryServerId));
                            content.AddComponentParameter(185, "CheckedChanged", EventCallback.Factory.Create<bool>(this, val => ItemSelectedChanged(server.PrimaryServerId, val)));
                            content.AddComponentParameter(186, "Disabled", IsUpgradeDisabled || _upgradeInProgress || server.PrimaryServerVersion == _latestVersion);
                            content.CloseComponent();
                        }
                        content.CloseElement();
                        content.CloseElement();
                    }
                    content.CloseElement();
                    content.CloseElement();
                }

                // The schedule panel receives the emails and the server list, which may still be
                // null before the first load.
                content.OpenComponent<SchedulePanel>(187);
                content.AddComponentParameter(188, "Emails", _emails);
                content.AddComponentParameter(189, "Servers", _servers);
                content.CloseComponent();

                // The logs panel is captured by reference so LoadProgress can refresh it after an
                // update finishes.
                content.OpenComponent<LogsPanel>(191);
                content.AddComponentReferenceCapture(192, value => _logsPanel = (LogsPanel)value);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion
    }
    #nullable restore
}
