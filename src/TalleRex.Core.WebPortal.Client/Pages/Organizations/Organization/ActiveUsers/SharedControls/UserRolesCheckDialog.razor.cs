/*
 * Lets a user check user role assignments for one organization, either for the users passed in as
 * a selection or for every user with roles, whose ids are fetched on demand. It then shows the
 * per-user results as a sorted table with a summary and toasts. OpenCheckDialog resets all state
 * and opens the modal, whose reference is captured during render, so the component must have
 * rendered first. StartAsync takes a snapshot of the targets and drives the bulk runner, taking
 * its progress into _progressDone and stopping when _stopRequested or _disposed is set. It then
 * passes the handled count to FinishAsync, which fills the Result step. BuildRenderTree draws both
 * steps from these fields, and RefreshModeItems keeps the radio labels in step with the load
 * flags.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Checks the user role assignments of users. The check runs in chunks, so the progress can be
/// shown while it runs.
/// </summary>
public class UserRolesCheckDialog : ComponentBase, IDisposable
{
    /// <summary>
    /// The two screens of the dialog: BuildRenderTree switches its content on this value,
    /// FinishAsync moves it to Result, and OpenCheckDialog sets it back to Select.
    /// </summary>
    private enum Step
    {
        /// <summary>
        /// Target choice, the loading spinner or load error and, while a run is active, the
        /// progress text and Stop button.
        /// </summary>
        Select,

        /// <summary>The result list is shown.</summary>
        Result
    }

    /// <summary>
    /// Chooses which list Targets returns, and is the key type of the radio items and disabled
    /// items.
    /// </summary>
    private enum TargetMode
    {
        /// <summary>The previously selected users.</summary>
        Selected,

        /// <summary>Every user of the organization with user roles.</summary>
        All
    }

    /// <summary>
    /// The per-user result. The order is the sort rank of the result list.
    /// </summary>
    internal enum Outcome
    {
        /// <summary>The check failed for the user.</summary>
        Failed,

        /// <summary>The user was never looked at - the run was stopped first.</summary>
        NotProcessed,

        /// <summary>The check found issues.</summary>
        Issues,

        /// <summary>No issues, but not everything could be verified.</summary>
        CouldNotVerify,

        /// <summary>No issues and no warnings.</summary>
        UpToDate
    }

    /// <summary>
    /// One line of the result table, built only in FinishAsync, either from a reported result or as
    /// a Failed or NotProcessed entry for an id without one.
    /// </summary>
    internal sealed class CheckRow
    {
        /// <summary>
        /// FinishAsync collects these ids to tell which handled or pending ids still need a Failed
        /// or NotProcessed row.
        /// </summary>
        public int AccountId { get; init; }

        public string UserName { get; init; } = string.Empty;

        /// <summary>
        /// Decides the sort position, the badge, the status text and the detail text of the row.
        /// </summary>
        public Outcome Outcome { get; init; }

        /// <summary>
        /// Zero on the Failed and NotProcessed rows that FinishAsync adds itself.
        /// </summary>
        public int IssueCount { get; init; }

        /// <summary>
        /// Zero on added rows as well; above zero it adds the unverified detail text to any row
        /// that isn't Failed or NotProcessed.
        /// </summary>
        public int WarningCount { get; init; }

        /// <summary>
        /// The numeric value of Outcome, used as the sort key of the Result column, so sorting
        /// follows the enum order from Failed (0) to UpToDate (4) rather than the localized status
        /// text.
        /// </summary>
        public int Rank => (int)this.Outcome;
    }

    /// <summary>
    /// An account id plus the fallback label that ResultLabel uses when a result carries neither a
    /// display name nor a principal name.
    /// </summary>
    internal sealed record CheckTarget(int AccountId, string Label);

    /// <summary>
    /// Only used for the batching hint here: it appears once there are more than 25 targets (for
    /// example 26), and the hint shows this number.
    /// </summary>
    private const int CheckChunkSize = 25;

    //Injects
    [Inject] private IUserRolesController UserRolesController { get; set; }
    /// <summary>
    /// Used for the error, warning and success toasts.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; }

    //Parameters
    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    /// <summary>The users currently selected.</summary>
    [Parameter] public OrganizationUserUi[] SelectedUsers { get; set; }

    /// <summary>
    /// Invoked once the Result step is shown, before any toast, including when the run was stopped
    /// or a batch failed.
    /// </summary>
    [Parameter] public EventCallback OnFinished { get; set; }

    /// <summary>
    /// Radio labels keyed by mode. They are held here rather than computed at render, so
    /// RefreshModeItems must run after every change to the targets or the load flags.
    /// </summary>
    private Dictionary<TargetMode, string> _modeItems = new();
    /// <summary>
    /// Holds Selected when no users were selected, so that option cannot be picked.
    /// </summary>
    private TargetMode[] _disabledModes = Array.Empty<TargetMode>();
    /// <summary>
    /// Filled from SelectedUsers on each open, with one entry per account id.
    /// </summary>
    private CheckTarget[] _selectedTargets = Array.Empty<CheckTarget>();
    /// <summary>
    /// Empty until LoadAllUsersAsync succeeds. Only ids are fetched, so every label here is the
    /// UnknownUser text with the id.
    /// </summary>
    private CheckTarget[] _allTargets = Array.Empty<CheckTarget>();

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the first render.
    /// </summary>
    private ModalDialog _dialog;

    private Step _step = Step.Select;
    private TargetMode _mode;
    /// <summary>
    /// _loadingAll blocks overlapping loads. _loadAllFailed and _allLoaded choose the All label,
    /// the retry alert, and whether choosing All starts a new load.
    /// </summary>
    private bool _loadingAll;
    private bool _loadAllFailed;
    private bool _allLoaded;
    /// <summary>
    /// While true, a second start is blocked and the radio, Close and Cancel are disabled.
    /// _disposed is checked after each await so nothing renders once the component is gone.
    /// </summary>
    private bool _running;
    private bool _disposed;
    /// <summary>
    /// Set by the Stop button and read through the stop predicate that StartAsync passes to the
    /// runner.
    /// </summary>
    private bool _stopRequested;
    /// <summary>
    /// _progressDone follows the runner's done count; _progressTotal is the number of ids in the
    /// run.
    /// </summary>
    private int _progressDone;
    private int _progressTotal;

    /// <summary>
    /// Filled by FinishAsync: the sorted rows, the title and detail texts, and whether the summary
    /// shows as a warning.
    /// </summary>
    private CheckRow[] _rows = Array.Empty<CheckRow>();
    private string _summaryTitle = string.Empty;
    private string _summaryDetail = string.Empty;
    private bool _summaryHasProblems;

    /// <summary>
    /// Switching modes copies nothing; StartAsync takes its own snapshot of this list before
    /// running.
    /// </summary>
    private CheckTarget[] Targets => this._mode == TargetMode.All ? this._allTargets : this._selectedTargets;

    /// <summary>
    /// An empty list keeps OK disabled, which covers an empty selection as well as an All list that
    /// is pending, failed or has no users.
    /// </summary>
    private bool CanStart => !this._running && this.Targets.Length > 0;

    /// <summary>
    /// For example, 50 done of 120 fills the Progress resource with 50 and 120.
    /// </summary>
    private string ProgressText => LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "Progress", this._progressDone, this._progressTotal);

    /// <summary>
    /// Opens the dialog. Without selected users all users are the default, and their list is
    /// loaded right away.
    /// </summary>
    public async Task OpenCheckDialog()
    {
        // Grouping by AccountId removes repeated selections and keeps the first entry's label; for
        // example, three selected rows for two accounts give two targets.
        this._selectedTargets = (this.SelectedUsers ?? Array.Empty<OrganizationUserUi>())
            .GroupBy(u => u.AccountId)
            .Select(g => new CheckTarget(g.Key, UserLabel(g.First())))
            .ToArray();
        // The All list is cleared on each open so its count is fetched again, and earlier results
        // are dropped.
        this._allTargets = Array.Empty<CheckTarget>();
        this._allLoaded = false;
        this._loadAllFailed = false;
        this._rows = Array.Empty<CheckRow>();
        this._step = Step.Select;
        this._stopRequested = false;
        // Defaults to Selected when any user was selected, otherwise to All.
        this._mode = this._selectedTargets.Length > 0 ? TargetMode.Selected : TargetMode.All;

        this.RefreshModeItems();
        // The modal opens and renders before the load starts, so its loading label and spinner are
        // visible while it runs.
        await this._dialog.OpenDialog();
        this.StateHasChanged();

        if (this._mode == TargetMode.All)
            await this.LoadAllUsersAsync();
    }

    /// <summary>
    /// Rebuilds both radio labels and the disabled set from the current counts and load flags.
    /// </summary>
    private void RefreshModeItems()
    {
        // Checked in order: loading, then failed, then not yet loaded, then the count. A count of
        // exactly 1 picks the singular resource, and any other count, 0 included, picks the plural
        // one.
        var allLabel = this._loadingAll
            ? LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Mode_All_Loading")
            : this._loadAllFailed
                ? LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Mode_All_Unknown")
                : !this._allLoaded
                    ? LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Mode_All_NotCounted")
                    : LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(
                        this,
                        this._allTargets.Length == 1 ? "Mode_All_One" : "Mode_All_Many",
                        this._allTargets.Length);

        this._modeItems = new Dictionary<TargetMode, string>
        {
            [TargetMode.Selected] = LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(
                this,
                this._selectedTargets.Length == 1 ? "Mode_Selected_One" : "Mode_Selected_Many",
                this._selectedTargets.Length),
            [TargetMode.All] = allLabel
        };

        this._disabledModes = this._selectedTargets.Length == 0
            ? new[] { TargetMode.Selected }
            : Array.Empty<TargetMode>();
    }

    /// <summary>
    /// Fetches the ids of users with roles for OrgItemId and shows a loading state meanwhile. On
    /// failure it leaves the All list empty and shows the retry alert.
    /// </summary>
    private async Task LoadAllUsersAsync()
    {
        // A second call while a load is pending, such as a repeated Retry click, returns at once.
        if (this._loadingAll)
            return;

        this._loadingAll = true;
        this._loadAllFailed = false;
        this.RefreshModeItems();
        // Renders the spinner and loading label before awaiting the controller call.
        this.StateHasChanged();

        try
        {
            var ids = await this.UserRolesController.GetUsersWithUserRoleIds(this.OrgItemId);
            // The component may have been disposed while the call was pending, and in that case no
            // state is changed.
            if (this._disposed) return;

            // Ids of zero or below are dropped and duplicates merged; for example, ids 0, 7, 7 and
            // 9 give targets 7 and 9.
            this._allTargets = ids
                .Where(id => id > 0)
                .Distinct()
                .Select(id => new CheckTarget(id, LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "UnknownUser", id)))
                .ToArray();
            this._allLoaded = true;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            if (this._disposed) return;

            // Cancellation is not caught here and leaves the method. Any other failure empties the
            // list, sets the failed flag and shows a toast.
            this._allTargets = Array.Empty<CheckTarget>();
            this._loadAllFailed = true;
            await ErrorHelper.ToastError(this.Js, ex,
                LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Error_LoadAllUsers"));
        }
        finally
        {
            // Reset on every exit path, including the early disposal returns, so a later retry or
            // open can load again.
            this._loadingAll = false;
            if (!this._disposed)
            {
                this.RefreshModeItems();
                this.StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Choosing All starts a load unless the list is already loaded, a load is pending or a run is
    /// active, so choosing All again after a failure also retries.
    /// </summary>
    private async Task OnModeChanged(TargetMode mode)
    {
        this._mode = mode;
        if (mode == TargetMode.All && !this._allLoaded && !this._loadingAll && !this._running)
            await this.LoadAllUsersAsync();
    }

    /// <summary>
    /// Only sets the flag; the runner sees it through the stop predicate, and the next render
    /// disables the Stop button.
    /// </summary>
    private Task StopAsync()
    {
        this._stopRequested = true;
        this.StateHasChanged();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sets the flag that every await in this class checks, so late results and progress updates
    /// neither change the dialog nor render it.
    /// </summary>
    public void Dispose()
    {
        this._disposed = true;
    }

    private async Task StartAsync()
    {
        // Guards against OK firing while a run is active or when there are no targets.
        if (!this.CanStart)
            return;

        var targets = this.Targets;
        // Ids are unique in both target lists, either grouped or made Distinct, so ToDictionary
        // meets no duplicate key.
        var labels = targets.ToDictionary(t => t.AccountId, t => t.Label);
        // FinishAsync counts handled ids from the start of this array, so this order decides which
        // users are marked Failed and which NotProcessed.
        var orderedIds = targets.Select(t => t.AccountId).ToArray();

        this._running = true;
        this._stopRequested = false;
        this._progressDone = 0;
        this._progressTotal = orderedIds.Length;
        // Marks the modal as busy for the length of the run.
        this._dialog.SetInProcess(true);
        this.StateHasChanged();

        // Holds the last done count reported, and is updated even after disposal, so FinishAsync
        // knows how far the run got.
        var handled = 0;
        UserRolesBulkCheckOutcome outcome;
        try
        {
            // The runner is given the ordered ids, a function that checks one batch through the
            // controller, a progress callback, and a stop predicate that is true after Stop or
            // disposal.
            outcome = await UserRolesBulkCheckRunner.RunAsync(
                orderedIds,
                batch => this.UserRolesController.CheckComplianceBulk(this.OrgItemId, batch),
                async (done, _) =>
                {
                    handled = done;
                    if (!this._disposed)
                    {
                        this._progressDone = done;
                        // Renders through InvokeAsync so each progress step appears while the run
                        // continues.
                        await this.InvokeAsync(this.StateHasChanged);
                    }
                },
                () => this._stopRequested || this._disposed);
        }
        finally
        {
            // Cleared in finally so that an exception from the runner still releases the buttons.
            // That exception then leaves StartAsync without showing a result step.
            this._running = false;
            if (!this._disposed)
                this._dialog.SetInProcess(false);
        }

        // Nothing is shown after disposal.
        if (this._disposed)
            return;

        await this.FinishAsync(orderedIds, labels, outcome, handled);
    }

    /// <summary>
    /// Turn the per-user results of whatever was handled into the result list and summary, keep
    /// the users the run never got to, and report the outcome.
    /// </summary>
    private async Task FinishAsync(int[] orderedIds, Dictionary<int, string> labels, UserRolesBulkCheckOutcome outcome, int handled)
    {
        // Every id in the run ends up with at least one row: a reported result, a handled id with
        // no result (Failed), or an id the run never reached (NotProcessed).
        var rows = new List<CheckRow>();

        foreach (var user in outcome.Users)
        {
            // An error takes priority over the counts. For example, an error together with 3
            // issues gives Failed, while 0 issues and 2 warnings give CouldNotVerify.
            var result = !string.IsNullOrEmpty(user.Error) ? Outcome.Failed
                        : user.IssueCount > 0 ? Outcome.Issues
                        : user.WarningCount > 0 ? Outcome.CouldNotVerify
                        : Outcome.UpToDate;

            rows.Add(new CheckRow
            {
                AccountId = user.AccountId,
                UserName = ResultLabel(labels, user.AccountId, user.DisplayName, user.UserPrincipalName),
                Outcome = result,
                IssueCount = user.IssueCount,
                WarningCount = user.WarningCount
            });
        }

        // HashSet.Add returns true only for ids not yet present, so the filters below both test
        // and record each id, and one id cannot get two added rows.
        var listed = rows.Select(r => r.AccountId).ToHashSet();

        // Handled users without a reported result count as failed.
        foreach (var id in orderedIds.Take(handled).Where(id => listed.Add(id)))
            rows.Add(new CheckRow { AccountId = id, UserName = ResultLabel(labels, id, null, null), Outcome = Outcome.Failed });

        // Every id still unlisted lies beyond the handled count. For example, with 60 ids, 50
        // handled and 48 reported, 2 rows are added as Failed and 10 as NotProcessed.
        var notProcessed = orderedIds.Where(id => listed.Add(id)).ToList();
        // Kept in a field because the summary alert and the problem check read it.
        this._notProcessed = notProcessed.Count;
        foreach (var id in notProcessed)
            rows.Add(new CheckRow { AccountId = id, UserName = ResultLabel(labels, id, null, null), Outcome = Outcome.NotProcessed });

        // Orders rows by Outcome value, so Failed comes first and UpToDate last, and within each
        // outcome by name, ignoring case.
        this._rows = rows
            .OrderBy(r => r.Outcome)
            .ThenBy(r => r.UserName, StringComparer.OrdinalIgnoreCase)
            .ToArray();

        // Failed and NotProcessed rows don't count as checked, so the title reads, for example, 48
        // checked of 60.
        var checked_ = rows.Count(r => r.Outcome is Outcome.UpToDate or Outcome.Issues or Outcome.CouldNotVerify);
        var drifted = rows.Count(r => r.Outcome == Outcome.Issues);
        var unverified = rows.Count(r => r.Outcome == Outcome.CouldNotVerify);
        var failed = rows.Count(r => r.Outcome == Outcome.Failed);

        this._summaryTitle = LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "Summary_Title", checked_, orderedIds.Length);
        this._summaryDetail = LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "Summary_Detail", drifted, unverified, failed);
        // Issues and unverified results alone still give a success style; only failures or
        // unreached users give a warning.
        this._summaryHasProblems = failed > 0 || this._notProcessed > 0;

        this._step = Step.Result;
        this.StateHasChanged();

        if (this.OnFinished.HasDelegate)
            await this.OnFinished.InvokeAsync();

        // A batch error reported by the runner gets its own error toast, in addition to the
        // summary toast.
        if (outcome.FirstError != null)
            await ErrorHelper.ToastError(this.Js, outcome.FirstError,
                LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Error_BatchFailed"));

        // The warning toast counts failed and unreached users together; for example, 2 failed plus
        // 10 not processed gives 12.
        if (this._summaryHasProblems)
            await JsHelper.ToastWarning(
                this.Js,
                LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "Toast_Problems", checked_, orderedIds.Length, failed + this._notProcessed));
        else
            await JsHelper.ToastSuccess(
                this.Js,
                LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "Toast_Done", checked_, drifted, unverified));
    }

    /// <summary>
    /// The default arm covers Failed; Issues uses the singular text when the count is exactly 1.
    /// </summary>
    private string StatusText(CheckRow row) => row.Outcome switch
    {
        Outcome.Issues => row.IssueCount == 1
            ? LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Status_Issues_One")
            : LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "Status_Issues_Many", row.IssueCount),
        Outcome.CouldNotVerify => LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Status_CouldNotVerify"),
        Outcome.UpToDate => LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Status_UpToDate"),
        Outcome.NotProcessed => LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Status_NotProcessed"),
        _ => LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Status_Failed")
    };

    /// <summary>
    /// CouldNotVerify and NotProcessed share the secondary badge.
    /// </summary>
    private static string BadgeClass(CheckRow row) => row.Outcome switch
    {
        Outcome.Issues => "badge-warning",
        Outcome.UpToDate => "badge-success",
        Outcome.Failed => "badge-danger",
        _ => "badge-secondary"
    };

    /// <summary>
    /// The warning text applies to any outcome other than Failed and NotProcessed, so an Issues row
    /// that also has warnings shows it too.
    /// </summary>
    private string DetailText(CheckRow row) => row.Outcome switch
    {
        Outcome.Failed => LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Detail_Failed"),
        Outcome.NotProcessed => LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Detail_NotProcessed"),
        _ when row.WarningCount > 0 => LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(
            this, row.WarningCount == 1 ? "Detail_Unverified_One" : "Detail_Unverified_Many", row.WarningCount),
        _ => string.Empty
    };

    /// <summary>
    /// Uses the first non-blank of display name and principal name, then the account name, else an
    /// empty string; ResultLabel replaces an empty label with the UnknownUser text.
    /// </summary>
    private static string UserLabel(OrganizationUserUi user)
        => string.IsNullOrWhiteSpace(user.DisplayName) ? (string.IsNullOrWhiteSpace(user.UserPrincipalName) ? user.AccountName ?? string.Empty : user.UserPrincipalName) : user.DisplayName;

    /// <summary>
    /// A user whose identity could not be resolved is still listed, by the target's label or by
    /// id, instead of silently vanishing from the result.
    /// </summary>
    private string ResultLabel(Dictionary<int, string> labels, int accountId, string displayName, string userPrincipalName)
    {
        if (!string.IsNullOrWhiteSpace(displayName))
            return displayName;

        if (!string.IsNullOrWhiteSpace(userPrincipalName))
            return userPrincipalName;

        // The length check skips the empty label that UserLabel gives a selected user with no
        // names.
        return labels.TryGetValue(accountId, out var label) && label.Length > 0
            ? label
            : LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "UnknownUser", accountId);
    }

    /// <summary>
    /// Set by FinishAsync and read by the summary alert and the problem check.
    /// </summary>
    private int _notProcessed;

    /// <summary>
    /// Builds the modal by hand; each sequence number belongs to one fixed position in this code,
    /// as the render tree diff requires.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Title"));
        builder.AddComponentParameter(2, "ShowMessageBox", true);
        builder.AddComponentParameter(3, "Width", "900px");
        builder.AddComponentParameter(4, "Scrollable", true);
        // OK, a backdrop click and Escape don't close the dialog, so the results stay visible
        // after a run and a run isn't left by a stray click.
        builder.AddComponentParameter(5, "CloseOnOk", false);
        builder.AddComponentParameter(6, "CloseOnBackdropClick", false);
        builder.AddComponentParameter(7, "CloseOnEscape", false);
        // Close and Cancel are disabled while a run is active, so the modal cannot be closed
        // during a run.
        builder.AddComponentParameter(8, "CloseButtonDisabled", this._running);
        // OK, labelled as the check button, is only shown on the Select step; the Result step
        // offers Close only.
        builder.AddComponentParameter(9, "ShowOkButton", this._step == Step.Select);
        builder.AddComponentParameter(10, "OkButtonCaption", LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Button_Check"));
        builder.AddComponentParameter(11, "OkButtonDisabled", !this.CanStart);
        builder.AddComponentParameter(12, "CancelButtonCaption", this._step == Step.Result
            ? LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Close")
            : LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Cancel"));
        builder.AddComponentParameter(13, "CancelButtonDisabled", this._running);
        builder.AddComponentParameter(14, "OnOkButtonClick", EventCallback.Factory.Create(this, this.StartAsync));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
        {
            if (this._step == Step.Select)
            {
                content.OpenElement(16, "p");
                content.AddContent(17, LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Intro"));
                content.CloseElement();

                content.OpenComponent<Radio<TargetMode>>(18);
                content.AddComponentParameter(19, "Items", (IDictionary<TargetMode, string>)this._modeItems);
                content.AddComponentParameter(20, "SelectedItem", this._mode);
                // Mode changes go through OnModeChanged, which can also start the All load.
                content.AddComponentParameter(21, "SelectedItemChanged", EventCallback.Factory.Create<TargetMode>(this, this.OnModeChanged));
                content.AddComponentParameter(22, "DisabledItems", this._disabledModes);
                content.AddComponentParameter(23, "Disabled", this._running);
                content.AddComponentParameter(24, "Inline", false);
                content.AddComponentParameter(25, "Class", "mb-2");
                content.CloseComponent();

                if (this._loadingAll)
                {
                    content.OpenComponent<Spinner>(26);
                    content.AddComponentParameter(27, "CustomLabel", LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Loading_AllUsers"));
                    content.CloseComponent();
                }

                if (this._loadAllFailed)
                {
                    content.OpenComponent<Alert>(28);
                    content.AddComponentParameter(29, "Style", AlertStyle.Danger);
                    content.AddComponentParameter(30, "Class", "py-2 mb-2");
                    content.AddAttribute(31, "ChildContent", (RenderFragment)(alert =>
                    {
                        alert.AddContent(32, LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Error_LoadAllUsers"));
                        alert.OpenComponent<Button>(33);
                        alert.AddComponentParameter(34, "Style", ButtonStyle.Secondary);
                        alert.AddComponentParameter(35, "Size", ButtonSize.Small);
                        alert.AddComponentParameter(36, "Class", "ml-2");
                        // Disabled while a load is pending, alongside the early return in
                        // LoadAllUsersAsync, so one click sends one request.
                        alert.AddComponentParameter(37, "Disabled", this._loadingAll);
                        alert.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create(this, this.LoadAllUsersAsync));
                        alert.AddAttribute(39, "ChildContent", (RenderFragment)(button =>
                            button.AddContent(40, LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Retry"))));
                        alert.CloseComponent();
                    }));
                    content.CloseComponent();
                }

                // The All hint appears only after a successful load that found users.
                if (this._mode == TargetMode.All && this._allTargets.Length > 0)
                {
                    content.OpenElement(41, "div");
                    content.AddAttribute(42, "class", "text-muted small mb-2");
                    content.AddContent(43, LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Hint_All"));
                    content.CloseElement();
                }

                // Follows the current target list, so the batching hint changes with the chosen
                // mode.
                if (this.Targets.Length > CheckChunkSize)
                {
                    content.OpenElement(44, "div");
                    content.AddAttribute(45, "class", "text-muted small mb-2");
                    content.AddContent(46, LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "Hint_Batches", CheckChunkSize));
                    content.CloseElement();
                }

                // Progress, the keep-open notice and Stop appear under the Select controls,
                // because the step stays Select until FinishAsync.
                if (this._running)
                {
                    content.OpenElement(47, "div");
                    content.AddAttribute(48, "class", "mb-2");
                    content.OpenComponent<Spinner>(49);
                    content.AddComponentParameter(50, "CustomLabel", this.ProgressText);
                    content.CloseComponent();
                    content.CloseElement();

                    content.OpenElement(51, "div");
                    content.AddAttribute(52, "class", "text-muted small mb-2");
                    content.AddContent(53, LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Progress_KeepOpen"));
                    content.CloseElement();

                    content.OpenComponent<Button>(54);
                    content.AddComponentParameter(55, "Style", ButtonStyle.Secondary);
                    content.AddComponentParameter(56, "Size", ButtonSize.Small);
                    // Disabled once Stop was pressed, while the runner finishes its current work.
                    content.AddComponentParameter(57, "Disabled", this._stopRequested);
                    content.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create(this, this.StopAsync));
                    content.AddAttribute(59, "ChildContent", (RenderFragment)(button =>
                        button.AddContent(60, LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Button_Stop"))));
                    content.CloseComponent();
                }
            }
            else
            {
                content.OpenComponent<Alert>(61);
                content.AddComponentParameter(62, "Style", this._summaryHasProblems ? AlertStyle.Warning : AlertStyle.Success);
                content.AddComponentParameter(63, "Class", "mb-2");
                content.AddAttribute(64, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.OpenElement(65, "strong");
                    alert.AddContent(66, this._summaryTitle);
                    alert.CloseElement();

                    alert.OpenElement(67, "div");
                    alert.AddAttribute(68, "class", "mt-1");
                    alert.AddContent(69, this._summaryDetail);
                    alert.CloseElement();

                    // The unreached count is shown only when the run stopped early.
                    if (this._notProcessed > 0)
                    {
                        alert.OpenElement(70, "div");
                        alert.AddAttribute(71, "class", "mt-1");
                        alert.AddContent(72, LocalizationHelper.LocalizeFormat<UserRolesCheckDialog>(this, "Summary_NotProcessed", this._notProcessed));
                        alert.CloseElement();
                    }
                }));
                content.CloseComponent();

                content.OpenComponent<SimpleTable<CheckRow>>(73);
                content.AddComponentParameter(74, "ShowInPanel", false);
                content.AddComponentParameter(75, "ShowColumnVisibility", false);
                content.AddComponentParameter(76, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size25);
                content.AddComponentParameter(77, "EmptyTableText", LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Result_NoUsers"));
                // The table reads the current _rows through a delegate; FinishAsync has already
                // sorted them.
                content.AddComponentParameter(78, "Data", new Func<Task<CheckRow[]>>(() => Task.FromResult(this._rows)));
                content.AddAttribute(79, "Columns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SimpleColumn<CheckRow>>(80);
                    columns.AddComponentParameter(81, "Title", LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Column_User"));
                    columns.AddComponentParameter(82, "For", (Expression<Func<CheckRow, object>>)(x => x.UserName));
                    columns.AddComponentParameter(83, "Sortable", true);
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<CheckRow>>(84);
                    columns.AddComponentParameter(85, "Title", LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Column_Result"));
                    // Sorting the Result column uses Rank, so it follows the Outcome order rather
                    // than the status text shown in the badge.
                    columns.AddComponentParameter(86, "For", (Expression<Func<CheckRow, object>>)(x => x.Rank));
                    columns.AddComponentParameter(87, "Sortable", true);
                    columns.AddAttribute(88, "ChildContent", (RenderFragment<CheckRow>)(row => cell =>
                    {
                        cell.OpenElement(89, "span");
                        cell.AddAttribute(90, "class", "badge " + BadgeClass(row));
                        cell.AddContent(91, this.StatusText(row));
                        cell.CloseElement();
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<CheckRow>>(92);
                    columns.AddComponentParameter(93, "Title", LocalizationHelper.Localize<UserRolesCheckDialog>(this, "Column_Details"));
                    // The details column has no For expression and isn't marked sortable.
                    columns.AddAttribute(94, "ChildContent", (RenderFragment<CheckRow>)(row => cell =>
                        cell.AddContent(95, this.DetailText(row))));
                    columns.CloseComponent();
                }));
                content.CloseComponent();
            }
        }));
        // Stores the ModalDialog instance that OpenCheckDialog and SetInProcess use.
        builder.AddComponentReferenceCapture(96, value => this._dialog = (ModalDialog)value);
        builder.CloseComponent();
    }
}
