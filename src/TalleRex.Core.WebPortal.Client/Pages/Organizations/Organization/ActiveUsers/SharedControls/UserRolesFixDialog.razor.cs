/*
 * Shows a modal that walks the selected organization users through three steps: a read-only
 * preview of grouped role-setting changes, a confirmation of the chosen change kinds, and a
 * per-user result table. OpenFixDialog resets all per-run state, opens the modal and starts
 * PreviewAsync, which fills _groups, _usersChecked and _skipped. The user includes or leaves out
 * whole change kinds with the checkboxes, and the Included* properties derive the change count,
 * account ids and kind texts from _groups filtered by _includedKinds. In the confirm step OK runs
 * RunFixAsync, and FinishAsync turns the collected FixResultRow list into the result step, calls
 * OnFinished and shows a toast. BuildRenderTree rebuilds the whole modal on every render from the
 * current _step and flags.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

// Modal that fixes the role settings of the selected users.
//
// OK = Review, which is read-only: nothing is written until the confirmation step. While the fix
// runs, the busy state stays until it is done and the window is not closed from outside.
// The users are fixed in batches of a fixed size (25).
public partial class UserRolesFixDialog : ComponentBase, IDisposable
{
    // How many users one batch carries.
    private const int FixChunkSize = 25;

    // How many batches in a row may fail entirely before the run stops.
    private const int MaxConsecutiveFailedBatches = 2;

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it only exists after the first render,
    /// and OpenFixDialog must not be called before then.
    /// </summary>
    private ModalDialog _dialog = default!;

    [Inject] private IUserRolesController UserRolesController { get; set; } = default!;
    /// <summary>
    /// Used only to show the success or warning toast when a run finishes.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; } = default!;

    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    // Users of the row that was clicked - or exactly those ticked in the table.
    [Parameter] public OrganizationUserUi[]? SelectedUsers { get; set; }

    // Called when a fix run has finished, so the parent re-checks the selection.
    [Parameter] public EventCallback OnFinished { get; set; }

    // One modal, no stepper. Preview -> Confirm -> Result inside it.
    private Step _step = Step.Preview;

    /// <summary>
    /// While set, BuildPreview shows only the progress spinner, and CanProceed blocks the OK
    /// button.
    /// </summary>
    private bool _previewing;
    /// <summary>
    /// Set when the preview could not be loaded; BuildPreview then shows the error alert with a
    /// Retry button, and CanProceed stays false until a retry succeeds.
    /// </summary>
    private bool _previewFailed;
    /// <summary>
    /// While a fix runs, this disables the close and cancel buttons and the kind checkboxes, makes
    /// SetKindIncluded and CancelClick ignore input, and shows the progress spinner in the confirm
    /// step.
    /// </summary>
    private bool _busy;
    /// <summary>
    /// Only raised by Dispose; nothing else is released.
    /// </summary>
    private bool _disposed;
    /// <summary>
    /// Shared by the preview and fix spinners, which both format these two counters into their
    /// progress labels.
    /// </summary>
    private int _progressDone;
    private int _progressTotal;

    // Display name of every targeted user, keyed by account id.
    private Dictionary<int, string> _targets = [];

    /// <summary>
    /// Each row is one change kind and description together with the set of accounts it affects; an
    /// empty array after a preview shows the "nothing to fix" alert instead of the table.
    /// </summary>
    private FixGroupRow[] _groups = [];

    // The change kinds the user agreed to.
    private readonly HashSet<UserRoleSettingKindUi> _includedKinds = [];

    /// <summary>
    /// Number of users the preview looked at; shown in the intro line and in the "nothing to fix"
    /// title.
    /// </summary>
    private int _usersChecked;
    /// <summary>
    /// When above zero, a note under the preview table reports it, picking the singular or plural
    /// text for exactly one.
    /// </summary>
    private int _skipped;
    /// <summary>
    /// Kept sorted by FinishAsync; the result table reads it through its Data callback.
    /// </summary>
    private FixResultRow[] _resultRows = [];
    private string _resultTitle = string.Empty;
    private string _resultDetail = string.Empty;
    /// <summary>
    /// Switches the result alert from info to warning style.
    /// </summary>
    private bool _resultHasProblems;

    /// <summary>
    /// Rows that can be applied and whose kind is ticked; non-applicable rows of a ticked kind stay
    /// out. It is re-evaluated on every access, so it always reflects the current checkboxes.
    /// </summary>
    private IEnumerable<FixGroupRow> IncludedGroups => _groups
        .Where(g => g.CanApply && _includedKinds.Contains(g.Kind));

    /// <summary>
    /// Counts one change per user per group, so a user in two groups counts twice: groups {1,2} and
    /// {2,3} give 4 changes for 3 accounts.
    /// </summary>
    private int IncludedChangeCount => IncludedGroups.Sum(g => g.UserCount);

    /// <summary>
    /// Each affected account once, in ascending order; for the groups {1,2} and {2,3} this is
    /// [1,2,3]. Its length gates the OK button in the preview and decides whether the batch hint is
    /// shown.
    /// </summary>
    private int[] IncludedAccountIds => IncludedGroups
        .SelectMany(g => g.AccountIds)
        .Distinct()
        .Order()
        .ToArray();

    /// <summary>
    /// True only when the License kind is ticked and at least one applicable License row exists;
    /// this drives the extra warning in the confirm step.
    /// </summary>
    private bool IncludesLicenses => _includedKinds.Contains(UserRoleSettingKindUi.License)
        && IncludedGroups.Any(g => g.Kind == UserRoleSettingKindUi.License);

    /// <summary>
    /// Localized kind names joined with commas, each kind once, in the order of the groups.
    /// </summary>
    private string IncludedKindsText => string.Join(", ", IncludedGroups.Select(g => g.Kind).Distinct().Select(KindLabel));

    /// <summary>
    /// Kinds that could be applied but were left out; when this is empty, the confirm step shows no
    /// "left out" line.
    /// </summary>
    private string LeftOutKindsText => string.Join(", ",
        _groups.Where(g => g.CanApply && !_includedKinds.Contains(g.Kind)).Select(g => g.Kind).Distinct().Select(KindLabel));

    /// <summary>
    /// The Fix caption is only seen in the confirm step, because the OK button is hidden in the
    /// result step.
    /// </summary>
    private string OkCaption => _step == Step.Preview
        ? LocalizationHelper.Localize<UserRolesFixDialog>(this, "Button_Review")
        : LocalizationHelper.Localize<UserRolesFixDialog>(this, "Button_Fix");

    private static string KindLabel(UserRoleSettingKindUi kind) => LocalizationHelper.Localize(kind);

    /// <summary>
    /// In the confirm step the cancel button acts as Back, since CloseOnCancel is off there; in the
    /// other steps it closes the modal.
    /// </summary>
    private string CancelCaption => _step switch
    {
        Step.Confirm => LocalizationHelper.Localize<UserRolesFixDialog>(this, "Back"),
        Step.Result => LocalizationHelper.Localize<UserRolesFixDialog>(this, "Close"),
        _ => LocalizationHelper.Localize<UserRolesFixDialog>(this, "Cancel"),
    };

    /// <summary>
    /// In the preview, OK needs at least one included account; in the confirm step it is always
    /// allowed; in the result step it is never allowed. Every step is blocked while a preview or
    /// fix is running, or after a failed preview.
    /// </summary>
    private bool CanProceed => !_busy && !_previewing && !_previewFailed &&
        (_step == Step.Preview ? IncludedAccountIds.Length > 0 : _step == Step.Confirm);

    // Opens the dialog for the current selection and starts the preview.
    public async Task OpenFixDialog()
    {
        // A null selection is treated as empty, which gives an empty target map.
        var selection = SelectedUsers ?? [];

        // Duplicate account ids collapse to one entry, labelled from the first user with that id.
        _targets = selection
            .GroupBy(u => u.AccountId)
            .ToDictionary(g => g.Key, g => UserLabel(g.First()));

        // Clears the previous run so that reopening starts again at the preview with no kinds
        // included; the result title and detail are not cleared here, but FinishAsync overwrites
        // them.
        _step = Step.Preview;
        _groups = [];
        _includedKinds.Clear();
        _resultRows = [];
        _usersChecked = 0;
        _skipped = 0;
        _previewFailed = false;

        // The modal is opened first, so its preview spinner is visible while PreviewAsync loads.
        await _dialog.OpenDialog();
        await PreviewAsync();
    }

    public void Dispose()
    {
        _disposed = true;
    }

    /// <summary>
    /// A row shows as ticked only when it can be applied and its kind is included, so rows that
    /// cannot be applied never appear checked.
    /// </summary>
    private bool IsIncluded(FixGroupRow row) => row.CanApply && _includedKinds.Contains(row.Kind);

    // Only kinds with at least one applicable row can be included.
    private bool KindCanBeIncluded(UserRoleSettingKindUi kind) => _groups.Any(g => g.Kind == kind && g.CanApply);

    // Leaves a kind out or puts it back.
    private void SetKindIncluded(UserRoleSettingKindUi kind, bool included)
    {
        // Input is ignored while a fix runs, or for a kind with no applicable row, so
        // _includedKinds only ever holds kinds that can be applied.
        if (_busy || !KindCanBeIncluded(kind))
        {
            return;
        }

        // Inclusion works per kind: ticking one row ticks every row of the same kind.
        if (included) _includedKinds.Add(kind);
        else _includedKinds.Remove(kind);

        StateHasChanged();
    }

    private async Task OkAsync()
    {
        // Checked again here because the disabled state of the button is only as current as the
        // last render.
        if (!CanProceed)
        {
            return;
        }

        // Moving to the confirm step writes nothing; only a second OK in the confirm step starts
        // RunFixAsync.
        if (_step == Step.Preview)
        {
            _step = Step.Confirm;
            StateHasChanged();

            return;
        }

        await RunFixAsync();
    }

    private void CancelClick()
    {
        // Only the confirm step handles cancel itself, going back to the preview with the kind
        // choices kept; in the other steps the modal closes through CloseOnCancel.
        if (_step == Step.Confirm && !_busy)
        {
            _step = Step.Preview;
            StateHasChanged();
        }
    }

    // Sums up the run, shows the result step and announces it with a toast.
    private async Task FinishAsync(List<FixResultRow> rows)
    {
        // HasFailed also counts rows that were not processed or are unexplained, so failedUsers
        // covers every user without a clean outcome.
        var failedUsers = rows.Count(r => r.HasFailed);
        // Users with both applied and failed changes; they are also counted in failedUsers,
        // because any failed change sets HasFailed.
        var partlyUsers = rows.Count(r => r.Failed.Count > 0 && r.Applied.Count > 0);
        var applied = rows.Sum(r => r.Applied.Count);
        var failed = rows.Sum(r => r.Failed.Count);
        var skipped = rows.Sum(r => r.Skipped.Count);

        // Sorted by Rank and then by name, ignoring case, so problem rows come first.
        _resultRows = rows
            .OrderBy(r => r.Rank)
            .ThenBy(r => r.UserName, StringComparer.OrdinalIgnoreCase)
            .ToArray();

        // With 10 rows of which 2 have failed, the problem title gets (8, 10, 2); with none
        // failed, the done title gets only the total of 10.
        _resultTitle = failedUsers == 0
            ? LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Result_Title_Done", rows.Count)
            : LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Result_Title_Problems", rows.Count - failedUsers, rows.Count, failedUsers);
        _resultDetail = LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Result_Detail", applied, failed, skipped, partlyUsers);
        _resultHasProblems = failedUsers > 0;
        _step = Step.Result;

        // Renders the result step before the parent callback and the toast are awaited.
        StateHasChanged();

        // Lets the parent refresh its selection after every finished run, whether or not it had
        // problems.
        if (OnFinished.HasDelegate)
        {
            await OnFinished.InvokeAsync();
        }

        // The toast uses the same split as the title: success only when no user failed.
        if (failedUsers == 0)
        {
            await JsHelper.ToastSuccess(Js,
                LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Toast_Done", applied, rows.Count), null, 5000);
        }
        else
        {
            await JsHelper.ToastWarning(Js,
                LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Toast_Problems", rows.Count - failedUsers, rows.Count, failedUsers), null, 5000);
        }
    }

    /// <summary>
    /// Falls back to an "unknown user" text that shows the account id when the id is not among the
    /// targets or its label is empty.
    /// </summary>
    private string LabelOf(int accountId) => _targets.TryGetValue(accountId, out var label) && label.Length > 0
        ? label
        : LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "UnknownUser", accountId);

    // The order of the checks is the rank the table is sorted on.
    private string ResultStatusText(FixResultRow row) => row.NotProcessed ? LocalizationHelper.Localize<UserRolesFixDialog>(this, "Result_Status_NotProcessed")
        : row.Unexplained || row.Failed.Count > 0 && row.Applied.Count == 0 ? LocalizationHelper.Localize<UserRolesFixDialog>(this, "Result_Status_Failed")
            : row.Failed.Count > 0 ? LocalizationHelper.Localize<UserRolesFixDialog>(this, "Result_Status_Partly")
                : row.Applied.Count > 0 ? LocalizationHelper.Localize<UserRolesFixDialog>(this, "Result_Status_Fixed")
                    : LocalizationHelper.Localize<UserRolesFixDialog>(this, "Result_Status_NothingApplied");

    /// <summary>
    /// Uses the same order of checks as ResultStatusText, so each status text always has its
    /// matching badge colour.
    /// </summary>
    private static string ResultBadgeClass(FixResultRow row) => row.NotProcessed ? "badge-secondary"
        : row.Failed.Count > 0 && row.Applied.Count == 0 || row.Unexplained ? "badge-danger"
            : row.Failed.Count > 0 ? "badge-warning"
                : row.Applied.Count > 0 ? "badge-success" : "badge-secondary";

    /// <summary>
    /// Prefers the display name, then the user principal name, then the account name;
    /// whitespace-only values are skipped, and an empty result later makes LabelOf show its
    /// fallback.
    /// </summary>
    private static string UserLabel(OrganizationUserUi user) =>
        !string.IsNullOrWhiteSpace(user.DisplayName) ? user.DisplayName
        : !string.IsNullOrWhiteSpace(user.UserPrincipalName) ? user.UserPrincipalName : user.AccountName ?? string.Empty;

    /// <summary>
    /// The whole modal is built by hand; the sequence numbers are fixed per call site so the
    /// renderer can match frames between renders, and a new frame needs its own number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Title"));
        builder.AddComponentParameter(2, "ShowMessageBox", true);
        builder.AddComponentParameter(3, "Width", "1000px");
        builder.AddComponentParameter(4, "Scrollable", true);
        // OK must not close the modal, because it only moves between steps or starts the fix.
        builder.AddComponentParameter(5, "CloseOnOk", false);
        builder.AddComponentParameter(6, "CloseOnBackdropClick", false);
        builder.AddComponentParameter(7, "CloseOnEscape", false);
        // Backdrop and Escape never close the modal, and the close button is locked while busy, so
        // a running fix cannot be left from outside.
        builder.AddComponentParameter(8, "CloseButtonDisabled", _busy);
        // The result step has no OK action, so only Close remains.
        builder.AddComponentParameter(9, "ShowOkButton", _step != Step.Result);
        builder.AddComponentParameter(10, "OkButtonCaption", OkCaption);
        builder.AddComponentParameter(11, "OkButtonDisabled", !CanProceed);
        builder.AddComponentParameter(12, "CancelButtonCaption", CancelCaption);
        builder.AddComponentParameter(13, "CancelButtonDisabled", _busy);
        // Off in the confirm step so that cancel goes back to the preview through CancelClick
        // instead of closing.
        builder.AddComponentParameter(14, "CloseOnCancel", _step != Step.Confirm);
        builder.AddComponentParameter(15, "OnOkButtonClick", EventCallback.Factory.Create(this, OkAsync));
        builder.AddComponentParameter(16, "OnCancelButtonClick", EventCallback.Factory.Create(this, CancelClick));
        // The content is chosen only by _step; any value other than Preview or Confirm renders the
        // result.
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
        {
            if (_step == Step.Preview)
            {
                BuildPreview(content);
            }
            else if (_step == Step.Confirm)
            {
                BuildConfirm(content);
            }
            else
            {
                BuildResult(content);
            }
        }));
        // Captures the ModalDialog instance for OpenFixDialog.
        builder.AddComponentReferenceCapture(185, value => _dialog = (ModalDialog)value);
        builder.CloseComponent();
    }

    private void BuildPreview(RenderTreeBuilder builder)
    {
        // The states are checked in order (loading, failed, nothing found, table), and the first
        // match returns, so only one of them is ever shown.
        if (_previewing)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "mb-2");
            builder.OpenComponent<Spinner>(20);
            builder.AddComponentParameter(21, "CustomLabel",
                LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Progress_Preview", _progressDone, _progressTotal));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "text-muted small");
            builder.AddContent(25, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Progress_KeepOpen"));
            builder.CloseElement();
            return;
        }

        if (_previewFailed)
        {
            builder.OpenComponent<Alert>(26);
            builder.AddComponentParameter(27, "Style", AlertStyle.Danger);
            builder.AddComponentParameter(28, "Class", "py-2 mb-2");
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(alert =>
            {
                alert.AddContent(30, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Error_Preview"));
                alert.OpenComponent<Button>(32);
                alert.AddComponentParameter(33, "Style", ButtonStyle.Light);
                alert.AddComponentParameter(34, "Size", ButtonSize.Small);
                alert.AddComponentParameter(35, "Class", "ml-2");
                // Retry starts PreviewAsync again from inside the error alert.
                alert.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, PreviewAsync));
                alert.AddAttribute(37, "ChildContent", (RenderFragment)(button =>
                    button.AddContent(38, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Retry"))));
                alert.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        // An empty preview ends here, so no table or warnings are shown, and OK stays disabled
        // because no accounts are included.
        if (_groups.Length == 0)
        {
            builder.OpenComponent<Alert>(39);
            builder.AddComponentParameter(40, "Style", AlertStyle.Info);
            builder.AddComponentParameter(41, "Class", "mb-2");
            builder.AddAttribute(42, "ChildContent", (RenderFragment)(alert =>
            {
                alert.OpenElement(43, "strong");
                alert.AddContent(44, LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Nothing_Title", _usersChecked));
                alert.CloseElement();
                alert.OpenElement(46, "div");
                alert.AddAttribute(47, "class", "mt-1");
                alert.AddContent(48, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Nothing_Text"));
                alert.CloseElement();
            }));
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(49, "p");
        builder.AddContent(50, LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Preview_Intro", _usersChecked));
        builder.CloseElement();

        // Warns whenever any License row exists, even if it cannot be applied or is not ticked;
        // the confirm step warns again only when licenses are really included.
        if (_groups.Any(g => g.Kind == UserRoleSettingKindUi.License))
        {
            builder.OpenComponent<Alert>(51);
            builder.AddComponentParameter(52, "Style", AlertStyle.Warning);
            builder.AddComponentParameter(53, "Class", "py-2 mb-2");
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(alert =>
                alert.AddContent(55, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Licenses_Warning"))));
            builder.CloseComponent();
        }

        // Explains the rows that cannot be applied, whose checkboxes are disabled when their kind
        // has no applicable row.
        if (_groups.Any(g => !g.CanApply))
        {
            builder.OpenComponent<Alert>(56);
            builder.AddComponentParameter(57, "Style", AlertStyle.Info);
            builder.AddComponentParameter(58, "Class", "py-2 mb-2");
            builder.AddAttribute(59, "ChildContent", (RenderFragment)(alert =>
                alert.AddContent(60, LocalizationHelper.Localize<UserRolesFixDialog>(this, "NotApplicable_Hint"))));
            builder.CloseComponent();
        }

        builder.OpenComponent<SimpleTable<FixGroupRow>>(61);
        builder.AddComponentParameter(62, "ShowInPanel", false);
        builder.AddComponentParameter(63, "ShowColumnVisibility", false);
        builder.AddComponentParameter(64, "ShowPageSize", false);
        builder.AddComponentParameter(65, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size25);
        builder.AddComponentParameter(66, "EmptyTableText", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Nothing_Text"));
        // The table pulls the current _groups through this callback on each render.
        builder.AddComponentParameter(67, "Data", new Func<Task<FixGroupRow[]>>(() => Task.FromResult(_groups)));
        builder.AddAttribute(68, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<FixGroupRow>>(69);
            columns.AddComponentParameter(70, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Column_Include"));
            columns.AddComponentParameter(71, "Width", (int?)80);
            columns.AddAttribute(72, "ChildContent", (RenderFragment<FixGroupRow>)(context => cell =>
            {
                cell.OpenComponent<CheckBox>(73);
                cell.AddComponentParameter(74, "Checked", IsIncluded(context));
                // Disabled when no row of this kind can be applied, or while a fix runs.
                cell.AddComponentParameter(75, "Disabled", !KindCanBeIncluded(context.Kind) || _busy);
                cell.AddComponentParameter(76, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, value => SetKindIncluded(context.Kind, value)));
                cell.AddComponentParameter(77, "Class", "selection-control-field");
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<FixGroupRow>>(79);
            columns.AddComponentParameter(80, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Column_Kind"));
            columns.AddComponentParameter(81, "For", (Expression<Func<FixGroupRow, object>>)(x => x.KindText));
            columns.AddComponentParameter(82, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<FixGroupRow>>(84);
            columns.AddComponentParameter(85, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Column_Change"));
            columns.AddComponentParameter(86, "For", (Expression<Func<FixGroupRow, object>>)(x => x.Description));
            columns.AddComponentParameter(87, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<FixGroupRow>>(89);
            columns.AddComponentParameter(90, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Column_Users"));
            columns.AddComponentParameter(91, "For", (Expression<Func<FixGroupRow, object>>)(x => x.UserCount));
            columns.AddComponentParameter(92, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<FixGroupRow>>(94);
            columns.AddComponentParameter(95, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Column_Warnings"));
            columns.AddAttribute(96, "ChildContent", (RenderFragment<FixGroupRow>)(context => cell =>
            {
                if (!string.IsNullOrEmpty(context.Warning))
                {
                    cell.OpenElement(97, "span");
                    // Warnings on applicable rows are highlighted; on rows that cannot be applied
                    // they are muted.
                    cell.AddAttribute(98, "class", context.CanApply ? "text-warning" : "text-muted");
                    cell.AddContent(99, context.Warning);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();

        // Uses the "one" text only when exactly one user was skipped.
        if (_skipped > 0)
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "text-muted small mt-2");
            builder.AddContent(102, LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, _skipped == 1 ? "Skipped_One" : "Skipped_Many", _skipped));
            builder.CloseElement();
        }
    }

    private void BuildConfirm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Alert>(103);
        builder.AddComponentParameter(104, "Style", AlertStyle.Info);
        builder.AddComponentParameter(105, "Class", "mb-2");
        builder.AddAttribute(106, "ChildContent", (RenderFragment)(alert =>
        {
            alert.OpenElement(107, "strong");
            // Shows both counts, because the change count can exceed the user count when a user
            // appears in several groups.
            alert.AddContent(108, LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Confirm_Title", IncludedChangeCount, IncludedAccountIds.Length));
            alert.CloseElement();
            alert.OpenElement(110, "div");
            alert.AddAttribute(111, "class", "mt-2");
            alert.AddContent(112, LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Confirm_Included", IncludedKindsText));
            alert.CloseElement();
            // Left out only lists applicable kinds that were not ticked, so the line is missing
            // when everything possible is included.
            if (LeftOutKindsText.Length > 0)
            {
                alert.OpenElement(113, "div");
                alert.AddAttribute(114, "class", "mt-1");
                alert.AddContent(115, LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Confirm_LeftOut", LeftOutKindsText));
                alert.CloseElement();
            }
            alert.OpenElement(116, "div");
            alert.AddAttribute(117, "class", "mt-2 small text-muted");
            alert.AddContent(118, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Confirm_Recheck"));
            alert.CloseElement();
        }));
        builder.CloseComponent();

        // Shown only when licenses really are part of the run.
        if (IncludesLicenses)
        {
            builder.OpenComponent<Alert>(119);
            builder.AddComponentParameter(120, "Style", AlertStyle.Warning);
            builder.AddComponentParameter(121, "Class", "py-2 mb-2");
            builder.AddAttribute(122, "ChildContent", (RenderFragment)(alert =>
                alert.AddContent(123, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Licenses_Included"))));
            builder.CloseComponent();
        }

        // Shown only when the run needs more than one batch, for example 60 accounts against a
        // batch size of 25.
        if (IncludedAccountIds.Length > FixChunkSize)
        {
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "text-muted small mb-2");
            builder.AddContent(126, LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Hint_Batches", FixChunkSize));
            builder.CloseElement();
        }

        // During the run, the fix progress appears under the confirm summary, and the step does
        // not change until FinishAsync.
        if (_busy)
        {
            builder.OpenElement(127, "div");
            builder.AddAttribute(128, "class", "mb-2");
            builder.OpenComponent<Spinner>(129);
            builder.AddComponentParameter(130, "CustomLabel",
                LocalizationHelper.LocalizeFormat<UserRolesFixDialog>(this, "Progress_Fix", _progressDone, _progressTotal));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", "text-muted small");
            builder.AddContent(134, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Progress_KeepOpen"));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Shows the summary that FinishAsync prepared and one row per user with its outcome.
    /// </summary>
    private void BuildResult(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Alert>(135);
        // Warning style when any user failed, was not processed or is unexplained; info style
        // otherwise.
        builder.AddComponentParameter(136, "Style", _resultHasProblems ? AlertStyle.Warning : AlertStyle.Info);
        builder.AddComponentParameter(137, "Class", "mb-2");
        builder.AddAttribute(138, "ChildContent", (RenderFragment)(alert =>
        {
            alert.OpenElement(139, "strong");
            alert.AddContent(140, _resultTitle);
            alert.CloseElement();
            alert.OpenElement(142, "div");
            alert.AddAttribute(143, "class", "mt-1");
            alert.AddContent(144, _resultDetail);
            alert.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleTable<FixResultRow>>(146);
        builder.AddComponentParameter(147, "ShowInPanel", false);
        builder.AddComponentParameter(148, "ShowColumnVisibility", false);
        builder.AddComponentParameter(149, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size25);
        builder.AddComponentParameter(150, "EmptyTableText", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Result_NoUsers"));
        builder.AddComponentParameter(151, "Data", new Func<Task<FixResultRow[]>>(() => Task.FromResult(_resultRows)));
        builder.AddAttribute(152, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<FixResultRow>>(153);
            columns.AddComponentParameter(154, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Column_User"));
            columns.AddComponentParameter(155, "For", (Expression<Func<FixResultRow, object>>)(x => x.UserName));
            columns.AddComponentParameter(156, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<FixResultRow>>(158);
            columns.AddComponentParameter(159, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Column_Result"));
            // Sorting on the Result column uses Rank, so it groups rows by outcome.
            columns.AddComponentParameter(160, "For", (Expression<Func<FixResultRow, object>>)(x => x.Rank));
            columns.AddComponentParameter(161, "Sortable", true);
            columns.AddAttribute(162, "ChildContent", (RenderFragment<FixResultRow>)(context => cell =>
            {
                cell.OpenElement(163, "span");
                cell.AddAttribute(164, "class", "badge " + ResultBadgeClass(context));
                cell.AddContent(165, ResultStatusText(context));
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<FixResultRow>>(167);
            columns.AddComponentParameter(168, "Title", LocalizationHelper.Localize<UserRolesFixDialog>(this, "Column_Details"));
            columns.AddAttribute(169, "ChildContent", (RenderFragment<FixResultRow>)(context => cell =>
            {
                // Details are listed in this order: failures, the unexplained marker, the note,
                // applied changes, skipped changes.
                foreach (var failed in context.Failed)
                {
                    cell.OpenElement(170, "div");
                    cell.AddAttribute(171, "class", "text-danger small");
                    cell.AddContent(172, failed);
                    cell.CloseElement();
                }
                if (context.Unexplained)
                {
                    cell.OpenElement(173, "div");
                    cell.AddAttribute(174, "class", "text-danger small");
                    cell.AddContent(175, LocalizationHelper.Localize<UserRolesFixDialog>(this, "Result_Unexplained"));
                    cell.CloseElement();
                }
                if (!string.IsNullOrEmpty(context.Note))
                {
                    cell.OpenElement(176, "div");
                    cell.AddAttribute(177, "class", "text-danger small");
                    cell.AddContent(178, context.Note);
                    cell.CloseElement();
                }
                foreach (var applied in context.Applied)
                {
                    cell.OpenElement(179, "div");
                    cell.AddAttribute(180, "class", "small");
                    cell.AddContent(181, applied);
                    cell.CloseElement();
                }
                foreach (var skipped in context.Skipped)
                {
                    cell.OpenElement(182, "div");
                    cell.AddAttribute(183, "class", "text-muted small");
                    cell.AddContent(184, skipped);
                    cell.CloseElement();
                }
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// One preview line: a change kind with its description, the accounts it affects, an optional
    /// warning, and whether it can be applied.
    /// </summary>
    internal sealed class FixGroupRow
    {
        public required UserRoleSettingKindUi Kind { get; init; }

        /// <summary>
        /// Derived from the set, so an account added twice counts once.
        /// </summary>
        public int UserCount => AccountIds.Count;

        public string? Warning { get; set; }

        public string KindText { get; init; } = string.Empty;

        public string Description { get; init; } = string.Empty;

        public HashSet<int> AccountIds { get; } = [];

        /// <summary>
        /// Rows can be applied unless marked otherwise; a row that cannot be applied is never
        /// included and never counted.
        /// </summary>
        public bool CanApply { get; set; } = true;
    }

    /// <summary>
    /// The outcome for one user: lists of applied, failed and skipped change texts, plus the flags
    /// for a missing or unclear result.
    /// </summary>
    internal sealed class FixResultRow
    {
        public int AccountId { get; init; }

        public bool Unexplained { get; set; }

        public string? Note { get; set; }

        public bool NotProcessed { get; set; }

        /// <summary>
        /// A user counts as failed when any change failed, the result is unexplained, or the user
        /// was not processed, even if other changes were applied.
        /// </summary>
        public bool HasFailed => Failed.Count > 0 || Unexplained || NotProcessed;

        // Sort order of the result table: failures first, then not processed, partly, fixed, nothing applied.
        public int Rank => NotProcessed ? 1
            : Failed.Count > 0 && Applied.Count == 0 || Unexplained ? 0
                : Failed.Count > 0 ? 2
                    : Applied.Count > 0 ? 3 : 4;

        public string UserName { get; init; } = string.Empty;

        public List<string> Applied { get; } = [];

        public List<string> Failed { get; } = [];

        public List<string> Skipped { get; } = [];
    }

    /// <summary>
    /// The steps go forward from Preview to Confirm to Result; only Confirm can go back to Preview,
    /// and Result is left only by closing.
    /// </summary>
    private enum Step
    {
        Preview,
        Confirm,
        Result,
    }
}
