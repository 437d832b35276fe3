/*
 * Blazor page for one account's User Roles tab. It reads the current user's permission first. With
 * edit rights it runs a live compliance check and loads role reference data; without them it shows
 * the stored assignments and a cached status row from the users list. Assign, remove and fix go
 * through two steps: a preview fills the pending-action fields and opens a confirmation dialog,
 * then ConfirmAsync sends the chosen change keys, applies the result and reloads the tables. A
 * record-only path stores an assignment after a browser confirm and skips the preview. Shared busy
 * flags guard the buttons and entry checks, and the render tree is built by hand.
 */
#nullable disable
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

/// <summary>
/// Requires an authenticated user; accountId, orgItemId and packageId come from the query string
/// and are passed unchanged to every controller call.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/active-users/edit-tabs/user-roles")]
public class UserRoles : ComponentBase
{
    /// <summary>
    /// Badge state shown in the status row, chosen by one of the two BuildStatus overloads: one for
    /// a live compliance result and one for a cached users-list row.
    /// </summary>
    private enum StatusKind
    {
        /// <summary>
        /// The account has no assigned roles; both BuildStatus overloads return this ahead of any
        /// issue, warning or cached value.
        /// </summary>
        NoUserRoles,

        /// <summary>
        /// User Roles are assigned but the compliance check has not run yet.
        /// </summary>
        NotChecked,

        /// <summary>
        /// No cached status is available.
        /// </summary>
        Unknown,

        /// <summary>
        /// Roles are assigned, and neither issues nor warnings were reported.
        /// </summary>
        UpToDate,
        /// <summary>
        /// At least one issue was counted; the badge shows the count and lists the issue texts in
        /// its tooltip.
        /// </summary>
        Issues,

        /// <summary>
        /// The last check could not be fully verified.
        /// </summary>
        Unverified
    }

    /// <summary>
    /// Which action the confirmation dialog will commit; while it is None, ConfirmAsync returns
    /// without calling the server.
    /// </summary>
    private enum PendingAction
    {
        None,
        /// <summary>
        /// Set by an assign preview; commits through AssignUserRole with _pendingRoleId.
        /// </summary>
        Assign,
        /// <summary>
        /// Set by a remove preview; commits through UnassignUserRole with _pendingRoleId.
        /// </summary>
        Remove,
        /// <summary>
        /// Set by PreviewFixAsync; commits through FixIssues, which takes only the selected keys
        /// and no role id.
        /// </summary>
        Fix
    }

    /// <summary>
    /// Snapshot rendered by RenderStatus. The array properties default to empty, so the badge
    /// tooltips can join them and the warning loop can run without null checks.
    /// </summary>
    private sealed class StatusView
    {
        public StatusKind Kind { get; init; }
        public int IssueCount { get; init; }
        public DateTime? CheckedDate { get; init; }
        public string[] Issues { get; init; } = Array.Empty<string>();
        public string[] Warnings { get; init; } = Array.Empty<string>();
    }

    /// <summary>
    /// UserRolesController serves the checks, previews, changes, assignment details and history;
    /// the users-list controller below is used only for the cached status row.
    /// </summary>
    [Inject] protected IUserRolesController UserRolesController { get; set; }
    [Inject] protected IActiveUsersIndexController ActiveUsersIndexController { get; set; }
    /// <summary>
    /// Supplies the current user, whose permission on the User Roles control decides _canEdit.
    /// </summary>
    [Inject] protected AuthStateProvider Auth { get; set; }
    /// <summary>
    /// Used for toasts, error toasts and the browser confirm of the record-only path.
    /// </summary>
    [Inject] protected IJSRuntime JS { get; set; }

    /// <summary>
    /// Each of these is zero when the query string leaves it out, because int defaults to zero.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "accountId")] public int AccountId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    /// <summary>
    /// Unknown until LoadAsync replaces it. This default is only visible if rendering happens
    /// before loading ends.
    /// </summary>
    private StatusView _status = new() { Kind = StatusKind.Unknown };
    /// <summary>
    /// Rows of the assigned-roles table. The edit path takes them from the compliance result; the
    /// read-only path takes them from the assignments call.
    /// </summary>
    private List<UserRoleReferenceUi> _assigned = new();
    /// <summary>
    /// Filled only on the edit path. Without edit permission it stays empty, so the role dropdown
    /// has no items.
    /// </summary>
    private UserRoleReferenceUi[] _roleReferences = Array.Empty<UserRoleReferenceUi>();
    /// <summary>
    /// Latest live compliance result. Null on the read-only path, and then IsReadOnly, CanChange,
    /// the pending alert and the issues table all treat the check as absent.
    /// </summary>
    private UserRoleComplianceResultUi _compliance;
    private bool _canEdit;
    /// <summary>
    /// Starts true so the first render shows the spinner instead of empty sections.
    /// </summary>
    private bool _isLoading = true;
    private bool _loadFailed;
    /// <summary>
    /// True while a Check now call runs; it is part of AnyBusy and drives the spinner on that
    /// button.
    /// </summary>
    private bool _isChecking;
    /// <summary>
    /// Role id picked in the dropdown. Zero or less means nothing is picked; both assign paths then
    /// return and the button stays disabled.
    /// </summary>
    private int _roleToAssign;
    /// <summary>
    /// Set by previews, confirmations and the record-only flow; all other actions check it through
    /// AnyBusy or directly.
    /// </summary>
    private bool _isBusy;
    /// <summary>
    /// Set only for an assign preview, so only the assign button shows a spinner while a remove
    /// preview runs.
    /// </summary>
    private bool _isPreviewingAssign;
    /// <summary>
    /// Checkbox value only; use RecordOnlyEffective, which also forces record-only mode on a
    /// read-only tenant.
    /// </summary>
    private bool _recordOnly;
    /// <summary>
    /// Set once the browser confirm is accepted, so the assign button spins during the record call.
    /// </summary>
    private bool _isRecording;

    /// <summary>
    /// True only when a live result marks the tenant as read-only; with no result it is false.
    /// </summary>
    private bool IsReadOnly => _compliance?.IsReadOnlyTenant == true;
    /// <summary>
    /// Covers every running operation except the initial load and history loading.
    /// </summary>
    private bool AnyBusy => _isBusy || _isPreviewingAssign || _isChecking;
    /// <summary>
    /// A live change needs a compliance result, a writable tenant and no running operation.
    /// </summary>
    private bool CanChange => _compliance != null && !IsReadOnly && !AnyBusy;
    /// <summary>
    /// Removal does not check IsReadOnly. On a read-only tenant the button title switches to the
    /// forget-only text, and the preview's ForgetOnly flag shapes the dialog.
    /// </summary>
    private bool CanRemove => _compliance != null && !AnyBusy;
    /// <summary>
    /// Recording does not depend on tenant write access, only on having a live result and no
    /// running operation.
    /// </summary>
    private bool CanRecord => _compliance != null && !AnyBusy;
    /// <summary>
    /// Example: with the checkbox unticked and IsReadOnly true this is true, so the page records
    /// instead of assigning.
    /// </summary>
    private bool RecordOnlyEffective => _recordOnly || IsReadOnly;
    /// <summary>
    /// The assign button follows the mode: record-only needs CanRecord, a live assign needs
    /// CanChange.
    /// </summary>
    private bool CanAssign => RecordOnlyEffective ? CanRecord : CanChange;

    /// <summary>
    /// Built again on every read. It keeps references not already assigned, orders them by name
    /// ignoring case, and shows null names as empty. Example: references A, b and C with b assigned
    /// give A, then C.
    /// </summary>
    private DropdownSelectorItem<int>[] AvailableRoleItems => _roleReferences
        .Where(r => _assigned.All(a => a.Id != r.Id))
        .OrderBy(r => r.Name, StringComparer.OrdinalIgnoreCase)
        .Select(r => new DropdownSelectorItem<int>(r.Id, r.Name ?? string.Empty))
        .ToArray();

    /// <summary>
    /// Maximum history entries asked for. When exactly this many come back, the history panel adds
    /// a note formatted with this number.
    /// </summary>
    private const int HistoryTop = 100;

    /// <summary>
    /// Assignment details keyed by role id, read by AssignmentText for the Assigned column.
    /// </summary>
    private Dictionary<int, UserRoleAssignmentInfoUi> _assignmentDetails = new();
    private UserRoleAssignmentHistoryEntryUi[] _history = Array.Empty<UserRoleAssignmentHistoryEntryUi>();
    /// <summary>
    /// When set, a small note appears under the roles table and the Assigned cells are blank.
    /// </summary>
    private bool _detailsLoadFailed;
    /// <summary>
    /// False means the next expand of the history panel must fetch. RefreshAssignmentInfoAsync
    /// resets it after every assign, remove and record.
    /// </summary>
    private bool _historyLoaded;
    /// <summary>
    /// The history panel starts collapsed, so no history is fetched until the user opens it.
    /// </summary>
    private bool _historyCollapsed = true;
    /// <summary>
    /// Guards LoadHistoryAsync against running twice, for example from a toggle and a retry click.
    /// </summary>
    private bool _historyLoading;
    private bool _historyLoadFailed;

    /// <summary>
    /// Component references captured during rendering. They are null until the matching element has
    /// rendered.
    /// </summary>
    private SimpleTable<UserRoleReferenceUi> _rolesTable;
    private SimpleTable<UserRoleIssueUi> _issuesTable;
    private ModalDialog _confirmDialog;
    private PendingAction _pending = PendingAction.None;
    /// <summary>
    /// Role that the armed assign or remove applies to; zero for fixes.
    /// </summary>
    private int _pendingRoleId;
    private string _confirmTitle = string.Empty;
    /// <summary>
    /// Rows shown with checkboxes in the dialog. The checkboxes set Selected on these same objects,
    /// and ConfirmAsync reads them.
    /// </summary>
    private List<UserRoleChangeUi> _changes = new();
    /// <summary>
    /// Settings the preview reports as kept. They are shown as a list and never sent back.
    /// </summary>
    private List<UserRoleChangeUi> _kept = new();
    /// <summary>
    /// Each conflict becomes a warning alert in the dialog.
    /// </summary>
    private List<UserRoleConflictUi> _conflicts = new();
    /// <summary>
    /// Comes from a remove preview. It replaces the dialog's no-changes text and picks the
    /// forgotten toast instead of the removed toast.
    /// </summary>
    private bool _forgetOnly;

    /// <summary>
    /// Actor name recorded for automatic assignments that were not made by a user.
    /// </summary>
    private const string UserRoleSystemActor = "System";

    /// <summary>
    /// Permission is read before LoadAsync because LoadAsync chooses its path from _canEdit. A
    /// failed read is logged and falls back to the read-only path, so the page still loads.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var authUser = await Auth.GetCurrentUser();
            // Only the Edit flag of the permission counts; any other access level leaves _canEdit
            // false.
            _canEdit = AuthHelper.GetPermission(authUser, Control.SpaceExchangeServer_UserRoles)
                .HasFlag(RoleAccessTypeUi.Edit);
        }
        catch (Exception exception)
        {
            _canEdit = false;
            Console.WriteLine($"Could not read the User Roles permission of the current user: {exception.Message}");
        }

        await LoadAsync();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Any exception from either path sets _loadFailed, which shows the error alert with a retry
    /// button. _isLoading is cleared in finally, so the spinner always goes away.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;

        try
        {
            if (_canEdit)
            {
                // The reference data and the check run in parallel.
                var referencesTask = UserRolesController.GetUserRoleReferences(OrgItemId);
                // Started before either task is awaited, so the reference call and the check run
                // together.
                var complianceTask = UserRolesController.CheckCompliance(OrgItemId, AccountId);

                // WhenAll rethrows a failure from either task, so the catch below handles both the
                // same way.
                await Task.WhenAll(referencesTask, complianceTask);

                // Both tasks have finished, so these awaits only unwrap the results.
                _roleReferences = await referencesTask;
                ApplyCompliance(await complianceTask);
            }
            else
            {
                // Without edit permission only the current assignments and the last cached status
                // are shown.
                var referencesTask = UserRolesController.GetUserRoleAssignments(OrgItemId, AccountId);
                // This task never faults: its own errors become a null row, which BuildStatus
                // turns into Unknown.
                var cachedTask = TryGetCachedRowAsync();

                await Task.WhenAll(referencesTask, cachedTask);

                // _assigned must be set before BuildStatus runs, because BuildStatus checks its
                // count first.
                _assigned = (await referencesTask).ToList();
                _compliance = null;
                _status = BuildStatus(await cachedTask);
            }

            // Details load on both paths. Their failures are caught inside and only set
            // _detailsLoadFailed; they do not fail the page.
            await LoadAssignmentDetailsAsync();
        }
        catch (Exception exception)
        {
            _loadFailed = true;
            await ErrorHelper.ToastError(JS, exception,
                LocalizationHelper.Localize<UserRoles>(this, "Error_LoadFailed"));
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Ignored while a load is running. The explicit StateHasChanged is needed because LoadAsync
    /// itself never requests a render.
    /// </summary>
    private async Task RetryAsync()
    {
        if (_isLoading)
        {
            return;
        }

        await LoadAsync();
        StateHasChanged();
    }

    /// <summary>
    /// Reads the cached status of the account from the Users list.
    /// </summary>
    private async Task<OrganizationUserUi> TryGetCachedRowAsync()
    {
        try
        {
            // Asks the users list for this one account only. The fixed filter arguments are passed
            // exactly as they stand.
            var users = await ActiveUsersIndexController.GetAllUsersDtoWithAdditionalFilters(
                OrgItemId, PackageId, selectedUserId: 0, locationId: -1, userStatus: "8",
                selectedAccountIds: AccountId.ToString(CultureInfo.InvariantCulture));

            // Data may be null. No data or no matching row returns null, which the read-only
            // status builder shows as Unknown when roles exist.
            return users.Data?.FirstOrDefault(u => u.AccountId == AccountId);
        }
        catch (Exception exception)
        {
            Console.WriteLine($"Could not read the cached User Roles status of account {AccountId}: {exception.Message}");
            // The error is only logged, so a failing users list never blocks the rest of the
            // read-only load.
            return null;
        }
    }

    /// <summary>
    /// Refused while any operation runs or without edit permission. A failed check keeps the
    /// previous result and status and shows an error toast.
    /// </summary>
    private async Task CheckNowAsync()
    {
        if (AnyBusy || !_canEdit)
        {
            return;
        }

        _isChecking = true;
        // Renders right away so the Check now button shows its spinner and the other actions are
        // disabled during the call.
        StateHasChanged();

        try
        {
            ApplyCompliance(await UserRolesController.CheckCompliance(OrgItemId, AccountId));
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception,
                LocalizationHelper.Localize<UserRoles>(this, "Error_CheckFailed"));
        }
        finally
        {
            _isChecking = false;
            StateHasChanged();
        }

        // Runs after the finally block even when the check failed. SimpleTable reads rows through
        // its Data callback, so new rows only appear after Reload.
        await ReloadTablesAsync();
    }

    /// <summary>
    /// The only place a live result is stored. The assigned rows and the status badge are taken
    /// from the same result, so they always match.
    /// </summary>
    private void ApplyCompliance(UserRoleComplianceResultUi result)
    {
        _compliance = result;
        _assigned = result.AssignedRoles;
        _status = BuildStatus(result);
    }

    /// <summary>
    /// Order of precedence: no roles, then issues, then warnings, then up to date. Example: two
    /// roles, IssueCount 0 and one warning give Unverified. Pending issues are left out of the
    /// tooltip texts, but IssueCount is used as given.
    /// </summary>
    private static StatusView BuildStatus(UserRoleComplianceResultUi result)
        => new()
        {
            Kind = result.AssignedRoles.Count == 0
                ? StatusKind.NoUserRoles
                : result.IssueCount > 0
                    ? StatusKind.Issues
                    : result.Warnings.Count > 0
                        ? StatusKind.Unverified
                        : StatusKind.UpToDate,
            IssueCount = result.IssueCount,
            CheckedDate = result.CheckedDate,
            Issues = result.Issues.Where(i => !i.IsPending).Select(i => i.Description ?? string.Empty).ToArray(),
            Warnings = result.Warnings.ToArray()
        };

    /// <summary>
    /// Fallback for a read-only user who has no edit permission: there is no live mailbox check,
    /// so only the last cached status is shown.
    /// </summary>
    private StatusView BuildStatus(OrganizationUserUi cached)
    {
        // Checked first, so an account with no roles shows NoUserRoles even when its cached row
        // reports issues.
        if (_assigned.Count == 0)
        {
            return new StatusView { Kind = StatusKind.NoUserRoles };
        }

        // Roles exist but no cached row was read, because of an error or a missing account.
        if (cached == null)
        {
            return new StatusView { Kind = StatusKind.Unknown };
        }

        // A known status text wins. Otherwise the counts decide. Example: a null status with issue
        // count 3 gives Issues; a null status with no counts and no checked date gives NotChecked;
        // with a checked date it gives UpToDate.
        var kind = cached.UserRolesStatus switch
        {
            "Issues" => StatusKind.Issues,
            "CouldNotVerify" => StatusKind.Unverified,
            "UpToDate" => StatusKind.UpToDate,
            "NotChecked" => StatusKind.NotChecked,
            _ when cached.UserRolesIssueCount is > 0 => StatusKind.Issues,
            _ when cached.UserRolesWarningCount > 0 => StatusKind.Unverified,
            _ when cached.UserRolesCheckedDate == null => StatusKind.NotChecked,
            _ => StatusKind.UpToDate
        };

        // Null counts and lists become zero and empty, so the renderers can join and loop over
        // them.
        return new StatusView
        {
            Kind = kind,
            IssueCount = cached.UserRolesIssueCount ?? 0,
            CheckedDate = cached.UserRolesCheckedDate,
            Issues = cached.UserRolesIssues ?? Array.Empty<string>(),
            Warnings = cached.UserRolesWarnings ?? Array.Empty<string>()
        };
    }

    /// <summary>
    /// The mode is decided at click time. Record-only skips the preview dialog; a live assign
    /// always previews first.
    /// </summary>
    private Task AssignAsync()
        => RecordOnlyEffective ? RecordOnlyAsync() : PreviewAssignAsync();

    /// <summary>
    /// Flow: browser confirm, then the record call, then a refresh of the check, the assignment
    /// details and the tables. Returns at once if recording is blocked or no role is picked.
    /// </summary>
    private async Task RecordOnlyAsync()
    {
        if (!CanRecord || _roleToAssign <= 0)
        {
            return;
        }

        // The id is copied, so a dropdown change during the awaits cannot change which role is
        // recorded or named.
        var roleId = _roleToAssign;
        // Name used in the prompt and toasts; empty when the id is not among the references.
        var roleName = _roleReferences.FirstOrDefault(r => r.Id == roleId)?.Name ?? string.Empty;

        // Set before the prompt, so other actions stay blocked while the browser confirm is open.
        _isBusy = true;
        StateHasChanged();

        try
        {
            var confirmed = await JsHelper.Confirm(JS,
                LocalizationHelper.LocalizeFormat<UserRoles>(this, "Confirm_Record", roleName));

            // Cancelling clears the busy state and returns before any server call or refresh.
            if (!confirmed)
            {
                _isBusy = false;
                StateHasChanged();
                return;
            }
        }
        catch
        {
            _isBusy = false;
            throw;
        }

        _isRecording = true;
        StateHasChanged();

        try
        {
            // The controller takes a list of accounts; only this account's entry in the reply is
            // read.
            var results = await UserRolesController.AssignUserRoleRecordOnly(OrgItemId, new[] { AccountId }, roleId);
            var result = results.FirstOrDefault(r => r.AccountId == AccountId);

            // Cleared once the call returns, whatever it reports, so the dropdown goes back to its
            // placeholder.
            _roleToAssign = 0;

            // Full success needs a row for this account, its Success flag and an empty failure
            // list. Failures with detail are joined with semicolons into the warning toast; any
            // other case gets the plain warning.
            if (result != null && result.Success && result.Failed.Count == 0)
            {
                await JsHelper.ToastSuccess(JS,
                    LocalizationHelper.LocalizeFormat<UserRoles>(this, "Toast_Recorded", roleName));
            }
            else if (result != null && result.Failed?.Count > 0)
            {
                await JsHelper.ToastWarning(JS,
                    LocalizationHelper.LocalizeFormat<UserRoles>(this, "Toast_RecordFailed_Detail",
                        roleName, string.Join("; ", result.Failed)));
            }
            else
            {
                await JsHelper.ToastWarning(JS,
                    LocalizationHelper.LocalizeFormat<UserRoles>(this, "Toast_RecordFailed", roleName));
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            _isBusy = false;
            _isRecording = false;
            StateHasChanged();
        }

        // These refreshes run whatever the outcome, including an exception from the record call,
        // so the page shows the server's current state.
        await RefreshQuietlyAsync();
        await RefreshAssignmentInfoAsync();
        await ReloadTablesAsync();
    }

    /// <summary>
    /// On failure it logs and stores an empty dictionary, which blanks the Assigned column and
    /// shows the details-unavailable note.
    /// </summary>
    private async Task LoadAssignmentDetailsAsync()
    {
        try
        {
            var details = await UserRolesController.GetUserRoleAssignmentDetails(OrgItemId, AccountId);

            // A role may record more than one assignment row; the first one is used.
            _assignmentDetails = details
                .GroupBy(d => d.UserRoleId)
                .ToDictionary(g => g.Key, g => g.First());
            // Reset on success, so a later refresh clears an earlier failure note.
            _detailsLoadFailed = false;
        }
        catch (Exception exception)
        {
            _assignmentDetails = new Dictionary<int, UserRoleAssignmentInfoUi>();
            _detailsLoadFailed = true;
            Console.WriteLine($"Could not read the assignment details of account {AccountId}: {exception.Message}");
        }
    }

    /// <summary>
    /// Called after assign, remove and record, the actions that change assignment details and
    /// history.
    /// </summary>
    private async Task RefreshAssignmentInfoAsync()
    {
        await LoadAssignmentDetailsAsync();

        // The history is reloaded now when it is visible, otherwise when it is expanded next.
        _historyLoaded = false;

        // When the panel is collapsed, OnHistoryToggledAsync does the fetch on the next expand,
        // because _historyLoaded is now false.
        if (!_historyCollapsed)
        {
            await LoadHistoryAsync();
        }
    }

    /// <summary>
    /// Collapsing never fetches. Expanding fetches only when no current history is held and no
    /// fetch is running.
    /// </summary>
    private async Task OnHistoryToggledAsync(bool collapsed)
    {
        _historyCollapsed = collapsed;

        if (!collapsed && !_historyLoaded && !_historyLoading)
        {
            await LoadHistoryAsync();
        }
    }

    /// <summary>
    /// Only a success sets _historyLoaded. After a failure the previous entries are kept in
    /// _history, and the panel shows the error with a retry button instead.
    /// </summary>
    private async Task LoadHistoryAsync()
    {
        if (_historyLoading)
        {
            return;
        }

        _historyLoading = true;
        _historyLoadFailed = false;
        // Renders right away so the panel body swaps to the history spinner.
        StateHasChanged();

        try
        {
            // Only the newest HistoryTop entries are requested for this account.
            var history = await UserRolesController.GetUserRoleAssignmentHistory(OrgItemId, accountId: AccountId, top: HistoryTop);
            _history = history;
            _historyLoaded = true;
        }
        catch (Exception exception)
        {
            _historyLoadFailed = true;
            await ErrorHelper.ToastError(JS, exception,
                LocalizationHelper.Localize<UserRoles>(this, "Error_HistoryFailed"));
        }
        finally
        {
            _historyLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Returns blank for roles without a details row and a fixed text for an unknown source.
    /// Otherwise it combines the actor, the local short date when one exists, and the source into
    /// one localized string.
    /// </summary>
    private string AssignmentText(int userRoleId)
    {
        if (!_assignmentDetails.TryGetValue(userRoleId, out var details))
        {
            return string.Empty;
        }

        if (details.Source == UserRoleAssignmentSourceUi.Unknown)
        {
            return LocalizationHelper.Localize<UserRoles>(this, "Assigned_Unknown");
        }

        var source = SourceText(details.Source, details.SourceDetail);
        var by = ByText(details.AssignedBy, details.AssignedByUserId);

        // The date is converted to local time and formatted with the current culture's short
        // general pattern.
        return details.AssignedDate is { } date
            ? LocalizationHelper.LocalizeFormat<UserRoles>(this, "Assigned_ByOn", by, date.ToLocalTime().ToString("g"), source)
            : LocalizationHelper.LocalizeFormat<UserRoles>(this, "Assigned_By", by, source);
    }

    /// <summary>
    /// Automatic assignments recorded without a user are shown as the system actor.
    /// </summary>
    private string ByText(string name, int? userId)
    {
        // A missing or blank actor name is shown with the unknown-actor text.
        if (string.IsNullOrWhiteSpace(name))
        {
            return LocalizationHelper.Localize<UserRoles>(this, "By_Unknown");
        }

        // Only the system actor name with no user id becomes the localized system text. Example: a
        // user named System who has a user id is shown by name.
        return userId == null && string.Equals(name, UserRoleSystemActor, StringComparison.OrdinalIgnoreCase)
            ? LocalizationHelper.Localize<UserRoles>(this, "By_System")
            : name;
    }

    /// <summary>
    /// Example: a source with detail X gives the localized source name, a colon and a space, then
    /// X. A blank detail gives the source name alone.
    /// </summary>
    private string SourceText(UserRoleAssignmentSourceUi source, string detail)
    {
        if (source == UserRoleAssignmentSourceUi.Unknown)
        {
            return LocalizationHelper.Localize<UserRoles>(this, "Assigned_Unknown");
        }

        // Localizes the enum value itself rather than a page resource key.
        var base_ = LocalizationHelper.Localize(source);

        return string.IsNullOrWhiteSpace(detail) ? base_ : base_ + ": " + detail;
    }

    /// <summary>
    /// Empty-table text for the issues table. It uses a separate message when the check could not
    /// be fully verified.
    /// </summary>
    private string NoIssuesText
        => LocalizationHelper.Localize<UserRoles>(this,
            _status.Kind == StatusKind.Unverified ? "Info_NoIssues_Unverified" : "Info_NoIssues");

    /// <summary>
    /// Dialog text shown when the preview has neither changes nor kept settings, worded for the
    /// armed action.
    /// </summary>
    private string NoChangesText
        => LocalizationHelper.Localize<UserRoles>(this, _pending switch
        {
            PendingAction.Remove => "Confirm_NoChanges_Remove",
            PendingAction.Fix => "Confirm_NoChanges_Fix",
            _ => "Confirm_NoChanges"
        });

    /// <summary>
    /// Exactly one gets the singular text. Any other count, zero included, uses the formatted
    /// plural.
    /// </summary>
    private string IssuesText(int count)
        => count == 1
            ? LocalizationHelper.Localize<UserRoles>(this, "Status_Issues_One")
            : LocalizationHelper.LocalizeFormat<UserRoles>(this, "Status_Issues_Many", count);

    /// <summary>
    /// Same rule as IssuesText, for the pending-change alert.
    /// </summary>
    private string PendingText(int count)
        => count == 1
            ? LocalizationHelper.Localize<UserRoles>(this, "Info_Pending_One")
            : LocalizationHelper.LocalizeFormat<UserRoles>(this, "Info_Pending_Many", count);

    /// <summary>
    /// CanChange is checked here because a live assign is not allowed on a read-only tenant. The id
    /// is copied so the loader lambda uses the role picked at click time.
    /// </summary>
    private Task PreviewAssignAsync()
    {
        if (!CanChange || _roleToAssign <= 0)
        {
            return Task.CompletedTask;
        }

        var roleId = _roleToAssign;

        return PreviewAsync(PendingAction.Assign, roleId,
            () => UserRolesController.PreviewAssign(OrgItemId, AccountId, roleId),
            name => LocalizationHelper.LocalizeFormat<UserRoles>(this, "Confirm_AssignTitle", name));
    }

    /// <summary>
    /// Only PreviewAsync's busy check applies here. The remove button itself is disabled by
    /// CanRemove.
    /// </summary>
    private Task PreviewRemoveAsync(UserRoleReferenceUi role)
        => PreviewAsync(PendingAction.Remove, role.Id,
            () => UserRolesController.PreviewRemove(OrgItemId, AccountId, role.Id),
            name => LocalizationHelper.LocalizeFormat<UserRoles>(this, "Confirm_RemoveTitle", name));

    /// <summary>
    /// Shared preview path. It calls the given loader, stores its result in the dialog fields,
    /// builds the title from the returned role name, then opens the dialog. If the loader throws,
    /// nothing is stored and no dialog opens.
    /// </summary>
    private async Task PreviewAsync(PendingAction action, int roleId,
        Func<Task<UserRoleChangePreviewUi>> load, Func<string, string> title)
    {
        if (AnyBusy)
        {
            return;
        }

        _isBusy = true;
        // Only an assign preview lights the assign button's spinner; a remove preview only sets
        // _isBusy.
        _isPreviewingAssign = action == PendingAction.Assign;
        StateHasChanged();

        try
        {
            var preview = await load();

            // Pending state is set only after the loader returns, so a failed preview leaves any
            // earlier pending action in place.
            _pending = action;
            _pendingRoleId = roleId;
            _changes = preview.Changes;

            if (action == PendingAction.Assign)
            {
                // Mailbox size changes are not selected by default on an assignment.
                foreach (var change in _changes.Where(c => c.Kind == UserRoleSettingKindUi.MailboxSize))
                {
                    // The flag is changed on the preview's own change objects, which the dialog
                    // checkboxes then edit directly.
                    change.Selected = false;
                }
            }

            _kept = preview.Kept;
            _conflicts = preview.Conflicts;
            _forgetOnly = preview.ForgetOnly;
            _confirmTitle = title(preview.RoleName ?? string.Empty);

            // The busy flags stay set until the dialog has opened and are cleared in finally.
            await _confirmDialog.OpenDialog();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            _isBusy = false;
            _isPreviewingAssign = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Builds the dialog rows locally from issues, with no server preview. all is true for Fix all
    /// and false for a single-row fix.
    /// </summary>
    private async Task PreviewFixAsync(List<UserRoleIssueUi> issues, bool all)
    {
        // Nothing to fix, or live changes are blocked (no result, read-only tenant or a running
        // operation).
        if (issues.Count == 0 || !CanChange)
        {
            return;
        }

        // Example: with all true, a mailbox-size issue starts unselected and every other issue
        // starts selected; a single fix always starts selected. Mailbox-size rows also carry the
        // Warning_License text.
        _pending = PendingAction.Fix;
        // Zero because fixes are sent as issue keys, not as a role.
        _pendingRoleId = 0;

        // Fixing all issues leaves mailbox size changes unselected by default.
        _changes = issues.Select(i => new UserRoleChangeUi
        {
            Key = i.Key,
            Kind = i.Kind,
            Description = i.Description,
            Selected = !all || i.Kind != UserRoleSettingKindUi.MailboxSize,
            Warning = i.Kind == UserRoleSettingKindUi.MailboxSize
                ? LocalizationHelper.Localize<UserRoles>(this, "Warning_License")
                : null
        }).ToList();
        // Fixes have no kept settings, conflicts or forget-only mode, so leftovers from an earlier
        // remove or assign preview are cleared here.
        _kept = new List<UserRoleChangeUi>();
        _conflicts = new List<UserRoleConflictUi>();
        _forgetOnly = false;

        _confirmTitle = all
            ? LocalizationHelper.Localize<UserRoles>(this, "Confirm_FixAllTitle")
            : LocalizationHelper.Localize<UserRoles>(this, "Confirm_FixTitle");

        await _confirmDialog.OpenDialog();
    }

    /// <summary>
    /// One setting kind is titled with the item's display name, and a shared-folder field conflict
    /// with the folder name when it has one. Any other field looks up a key built from Field_ plus
    /// the field name; for example, field Foo uses Field_Foo.
    /// </summary>
    private string ConflictTitle(UserRoleConflictUi conflict)
    {
        if (conflict.Kind == UserRoleSettingKindUi.SharePointPermission)
        {
            return LocalizationHelper.LocalizeFormat<UserRoles>(this, "Conflict_SharePoint", conflict.DisplayName ?? string.Empty);
        }

        return conflict.Field == "SharedFoldersPermission" && !string.IsNullOrEmpty(conflict.DisplayName)
            ? LocalizationHelper.LocalizeFormat<UserRoles>(this, "Conflict_SharedFolder", conflict.DisplayName)
            : LocalizationHelper.Localize<UserRoles>(this, "Field_" + conflict.Field);
    }

    /// <summary>
    /// Commits the armed action with the selected keys, then refreshes. A second click while a call
    /// runs is ignored through _isBusy.
    /// </summary>
    private async Task ConfirmAsync()
    {
        if (_isBusy)
        {
            return;
        }

        // Copied because _pending is reset to None before the follow-up steps, which still need to
        // know the action.
        var action = _pending;

        if (action == PendingAction.None)
        {
            return;
        }

        // Only rows that are both selected and applicable are sent, matching what the dialog shows
        // as checked.
        var selected = _changes.Where(c => c.Selected && c.CanApply).Select(c => c.Key).ToArray();

        // A fix with nothing selected only closes the dialog. An assign or remove with an empty
        // key list is still sent.
        if (action == PendingAction.Fix && selected.Length == 0)
        {
            await _confirmDialog.Close();
            return;
        }

        _isBusy = true;
        StateHasChanged();

        var applied = false;

        try
        {
            // Any action other than Assign or Remove counts as Fix; None was ruled out above.
            var result = action switch
            {
                PendingAction.Assign => await UserRolesController.AssignUserRole(OrgItemId, AccountId, _pendingRoleId, selected),
                PendingAction.Remove => await UserRolesController.UnassignUserRole(OrgItemId, AccountId, _pendingRoleId, selected),
                _ => await UserRolesController.FixIssues(OrgItemId, AccountId, selected)
            };

            // Marks that the server call returned. After an exception it stays false, and the
            // check is rerun below.
            applied = true;

            if (action == PendingAction.Assign)
            {
                _roleToAssign = 0;
            }

            // Disarmed before closing, so a repeated confirm cannot send the same action twice.
            _pending = PendingAction.None;
            await _confirmDialog.Close();

            var successMessage = action switch
            {
                PendingAction.Assign => LocalizationHelper.Localize<UserRoles>(this, "Toast_Assigned"),
                PendingAction.Remove => LocalizationHelper.Localize<UserRoles>(this, _forgetOnly ? "Toast_Forgotten" : "Toast_Removed"),
                _ => LocalizationHelper.Localize<UserRoles>(this, "Toast_Fixed")
            };

            // Errors thrown while applying the result or showing toasts also reach the catch
            // below, even though applied is already true.
            await ApplyResultAsync(result, successMessage);
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            _isBusy = false;
            StateHasChanged();
        }

        // After a failed call the check is rerun quietly, so the page reflects whatever the server
        // changed. On success ApplyResultAsync has already updated it.
        if (!applied)
        {
            await RefreshQuietlyAsync();
        }

        // Only assign and remove change assignment details and history; fixes skip that reload.
        if (action is PendingAction.Assign or PendingAction.Remove)
        {
            await RefreshAssignmentInfoAsync();
        }

        // Tables reload last, after every state change above, because they read through Data
        // callbacks.
        await ReloadTablesAsync();
    }

    /// <summary>
    /// Uses the compliance result in the response when there is one, otherwise reruns the check.
    /// Any failed items turn the success toast into a warning with the applied count and the
    /// failures joined, for example 2 applied and 1 failure text.
    /// </summary>
    private async Task ApplyResultAsync(UserRoleApplyResultUi result, string successMessage)
    {
        if (result.Compliance != null)
        {
            ApplyCompliance(result.Compliance);
        }
        else
        {
            await RefreshQuietlyAsync();
        }

        if (result.Failed.Count > 0)
        {
            await JsHelper.ToastWarning(JS,
                LocalizationHelper.LocalizeFormat<UserRoles>(this, "Toast_PartiallyApplied",
                    result.Applied.Count, string.Join("; ", result.Failed)));
        }
        else
        {
            await JsHelper.ToastSuccess(JS, successMessage);
        }
    }

    /// <summary>
    /// Errors only go to the console. The previous result and status stay on screen with no toast.
    /// </summary>
    private async Task RefreshQuietlyAsync()
    {
        try
        {
            ApplyCompliance(await UserRolesController.CheckCompliance(OrgItemId, AccountId));
        }
        catch (Exception exception)
        {
            Console.WriteLine($"Could not refresh the User Roles check of account {AccountId}: {exception.Message}");
        }
    }

    /// <summary>
    /// The roles table is null before the first render, and the issues table also while its panel
    /// is not rendered; null references are skipped.
    /// </summary>
    private async Task ReloadTablesAsync()
    {
        if (_rolesTable != null)
        {
            await _rolesTable.Reload();
        }

        if (_issuesTable != null)
        {
            await _issuesTable.Reload();
        }
    }

    /// <summary>
    /// A layout wraps a page container that shows a spinner while loading, with RenderContent as
    /// the body. The sequence numbers are fixed constants so Blazor's diffing can match frames
    /// across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "table-view");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<PageContainerExt>(3);
            layout.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EditUser);
            layout.AddComponentParameter(5, "ContainerClass", "");
            layout.AddComponentParameter(6, "ShowSpinner", _isLoading);
            layout.AddAttribute(7, "ChildContent", (RenderFragment)RenderContent);
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The tabs always render. Then comes the spinner, the error alert with retry, or the four
    /// sections. The confirm dialog renders in every state, so its reference stays captured.
    /// </summary>
    private void RenderContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<UserTabs>(8);
        builder.AddComponentParameter(9, "AccountId", AccountId);
        builder.AddComponentParameter(10, "PackageId", PackageId);
        builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(12, "SelectedTabType", UserTabType.UserRoles);
        builder.CloseComponent();

        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(13);
            // The label matches the load path: a live check with edit rights, the cached status
            // without.
            builder.AddComponentParameter(14, "CustomLabel", _canEdit
                ? LocalizationHelper.Localize<UserRoles>(this, "Loading_Checking")
                : LocalizationHelper.Localize<UserRoles>(this, "Loading_Status"));
            builder.CloseComponent();
        }
        else if (_loadFailed)
        {
            builder.OpenComponent<Alert>(15);
            builder.AddComponentParameter(16, "Style", AlertStyle.Danger);
            builder.AddComponentParameter(17, "Class", "mt-3");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(alert =>
            {
                alert.AddContent(19, LocalizationHelper.Localize<UserRoles>(this, "Error_LoadFailed"));
                alert.OpenComponent<Button>(21);
                alert.AddComponentParameter(22, "Style", ButtonStyle.Secondary);
                alert.AddComponentParameter(23, "Size", ButtonSize.Small);
                alert.AddComponentParameter(24, "Class", "ml-2");
                // Disabled during a reload; RetryAsync also ignores clicks while loading.
                alert.AddComponentParameter(25, "Disabled", _isLoading);
                alert.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, RetryAsync));
                alert.AddAttribute(27, "ChildContent", (RenderFragment)(button =>
                    button.AddContent(28, LocalizationHelper.Localize<UserRoles>(this, "Button_Retry"))));
                alert.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            RenderStatus(builder);
            RenderAssignedRoles(builder);
            RenderHistory(builder);
            RenderIssues(builder);
        }

        RenderConfirmDialog(builder);
    }

    /// <summary>
    /// Status row: read-only tenant warning, title, one badge for the status kind, checked time and
    /// Check now button, then info alerts for not-checked or unknown, warnings, pending count and
    /// role warnings.
    /// </summary>
    private void RenderStatus(RenderTreeBuilder builder)
    {
        if (IsReadOnly)
        {
            builder.OpenComponent<Alert>(29);
            builder.AddComponentParameter(30, "Style", AlertStyle.Warning);
            builder.AddComponentParameter(31, "Class", "mt-3");
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(alert =>
                alert.AddContent(33, LocalizationHelper.Localize<UserRoles>(this, "ReadOnlyTenant"))));
            builder.CloseComponent();
        }

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "d-flex align-items-center flex-wrap ml-5 mt-3 mb-3");
        builder.OpenElement(36, "h5");
        builder.AddAttribute(37, "class", "mb-0 mr-2");
        builder.AddContent(38, LocalizationHelper.Localize<UserRoles>(this, "Title_Status"));
        builder.CloseElement();

        if (_status.Kind == StatusKind.NoUserRoles)
        {
            builder.OpenElement(39, "span");
            builder.AddAttribute(40, "class", "badge badge-secondary");
            builder.AddContent(41, LocalizationHelper.Localize<UserRoles>(this, "Status_NoUserRoles"));
            builder.CloseElement();
        }
        else if (_status.Kind == StatusKind.Issues)
        {
            builder.OpenElement(42, "span");
            builder.AddAttribute(43, "class", "badge badge-warning");
            // The tooltip lists the non-pending issue texts, one per line.
            builder.AddAttribute(44, "title", string.Join("\n", _status.Issues));
            builder.AddContent(45, IssuesText(_status.IssueCount));
            builder.CloseElement();
        }
        else if (_status.Kind == StatusKind.Unverified)
        {
            builder.OpenElement(46, "span");
            builder.AddAttribute(47, "class", "badge badge-secondary");
            builder.AddAttribute(48, "title", string.Join("\n", _status.Warnings));
            builder.AddContent(49, LocalizationHelper.Localize<UserRoles>(this, "Status_Unverified"));
            builder.CloseElement();
        }
        else if (_status.Kind == StatusKind.NotChecked)
        {
            builder.OpenElement(50, "span");
            builder.AddAttribute(51, "class", "badge badge-secondary");
            builder.AddContent(52, LocalizationHelper.Localize<UserRoles>(this, "Status_NotChecked"));
            builder.CloseElement();
        }
        else if (_status.Kind == StatusKind.Unknown)
        {
            builder.OpenElement(53, "span");
            builder.AddAttribute(54, "class", "badge badge-secondary");
            builder.AddContent(55, LocalizationHelper.Localize<UserRoles>(this, "Status_Unknown"));
            builder.CloseElement();
        }
        else
        {
            // Any remaining kind, which is UpToDate.
            builder.OpenElement(56, "span");
            builder.AddAttribute(57, "class", "badge badge-success");
            builder.AddContent(58, LocalizationHelper.Localize<UserRoles>(this, "Status_UpToDate"));
            builder.CloseElement();
        }

        // The check time is shown in local time, in the same short format as the Assigned column.
        if (_status.CheckedDate.HasValue)
        {
            builder.OpenElement(59, "span");
            builder.AddAttribute(60, "class", "text-muted small ml-2");
            builder.AddContent(61, LocalizationHelper.LocalizeFormat<UserRoles>(this, "CheckedAt",
                _status.CheckedDate.Value.ToLocalTime().ToString("g")));
            builder.CloseElement();
        }

        builder.OpenComponent<Button>(62);
        builder.AddComponentParameter(63, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(64, "Size", ButtonSize.Small);
        builder.AddComponentParameter(65, "Class", "ml-3");
        builder.AddComponentParameter(66, "IsLoading", _isChecking);
        // Disabled without edit permission, so read-only users only see the cached status.
        builder.AddComponentParameter(67, "Disabled", AnyBusy || !_canEdit);
        builder.AddComponentParameter(68, "title", LocalizationHelper.Localize<UserRoles>(this, "Button_CheckNow_Tooltip"));
        builder.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create(this, CheckNowAsync));
        builder.AddAttribute(70, "ChildContent", (RenderFragment)(button =>
            button.AddContent(71, LocalizationHelper.Localize<UserRoles>(this, "Button_CheckNow"))));
        builder.CloseComponent();
        builder.CloseElement();

        // Shown both when the check never ran and when no cached status could be read.
        if (_status.Kind is StatusKind.NotChecked or StatusKind.Unknown)
        {
            builder.OpenComponent<Alert>(72);
            builder.AddComponentParameter(73, "Style", AlertStyle.Info);
            builder.AddComponentParameter(74, "Class", "py-2 mb-2");
            builder.AddAttribute(75, "ChildContent", (RenderFragment)(alert =>
                alert.AddContent(76, LocalizationHelper.Localize<UserRoles>(this, "Info_NotChecked"))));
            builder.CloseComponent();
        }

        // Each warning gets its own info alert. On the read-only path these come from the cached
        // row.
        foreach (var warning in _status.Warnings)
        {
            builder.OpenComponent<Alert>(77);
            builder.AddComponentParameter(78, "Style", AlertStyle.Info);
            builder.AddComponentParameter(79, "Class", "py-2 mb-2");
            builder.AddAttribute(80, "ChildContent", (RenderFragment)(alert => alert.AddContent(81, warning)));
            builder.CloseComponent();
        }

        // Pending counts exist only in a live result, so this alert never shows on the read-only
        // path.
        if (_compliance != null && _compliance.PendingCount > 0)
        {
            builder.OpenComponent<Alert>(82);
            builder.AddComponentParameter(83, "Style", AlertStyle.Info);
            builder.AddComponentParameter(84, "Class", "py-2 mb-2");
            builder.AddAttribute(85, "ChildContent", (RenderFragment)(alert =>
                alert.AddContent(86, PendingText(_compliance.PendingCount))));
            builder.CloseComponent();
        }

        // Role warnings are listed one per item with the role name and message; a null name or
        // message is shown as empty.
        if (_compliance?.RoleWarnings is { Count: > 0 })
        {
            builder.OpenComponent<Alert>(87);
            builder.AddComponentParameter(88, "Style", AlertStyle.Warning);
            builder.AddComponentParameter(89, "Class", "py-2 mb-2");
            builder.AddAttribute(90, "ChildContent", (RenderFragment)(alert =>
            {
                alert.OpenElement(91, "strong");
                alert.AddContent(92, LocalizationHelper.Localize<UserRoles>(this, "Title_RoleWarnings"));
                alert.CloseElement();
                alert.OpenElement(94, "ul");
                alert.AddAttribute(95, "class", "mb-0 mt-1");

                foreach (var roleWarning in _compliance.RoleWarnings)
                {
                    alert.OpenElement(96, "li");
                    alert.AddContent(97, LocalizationHelper.LocalizeFormat<UserRoles>(this, "RoleWarning",
                        roleWarning.RoleName ?? string.Empty, roleWarning.Message ?? string.Empty));
                    alert.CloseElement();
                }

                alert.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The Data callback copies _assigned into a new array each time it is read, so Reload always
    /// picks up the current list. A note appears below the table when details failed to load.
    /// </summary>
    private void RenderAssignedRoles(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(98);
        builder.AddComponentParameter(99, "ThinLayout", true);
        builder.AddComponentParameter(100, "BodyClass", "mw-100");
        builder.AddAttribute(101, "Header", (RenderFragment)(header =>
            header.AddContent(102, LocalizationHelper.Localize<UserRoles>(this, "Title_AssignedUserRoles"))));
        builder.AddAttribute(103, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<SimpleTable<UserRoleReferenceUi>>(104);
            body.AddComponentParameter(105, "ShowInPanel", false);
            body.AddComponentParameter(106, "ShowPager", false);
            body.AddComponentParameter(107, "ShowPageSize", false);
            body.AddComponentParameter(108, "ShowColumnVisibility", false);
            body.AddComponentParameter(109, "EmptyTableText", LocalizationHelper.Localize<UserRoles>(this, "Info_NoUserRoles"));
            body.AddComponentParameter(110, "Data", new Func<Task<UserRoleReferenceUi[]>>(() => Task.FromResult(_assigned.ToArray())));
            body.AddAttribute(111, "ActionsBar", (RenderFragment)RenderRoleActions);
            body.AddAttribute(144, "Columns", (RenderFragment)RenderRoleColumns);
            body.AddComponentReferenceCapture(165, value => _rolesTable = (SimpleTable<UserRoleReferenceUi>)value);
            body.CloseComponent();
        }));
        builder.CloseComponent();

        // Shown even with no assigned roles, as long as the details call failed.
        if (_detailsLoadFailed)
        {
            builder.OpenElement(166, "div");
            builder.AddAttribute(167, "class", "text-muted small ml-5 mb-2");
            builder.AddContent(168, LocalizationHelper.Localize<UserRoles>(this, "Info_DetailsUnavailable"));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Dropdown, assign or record button, and record-only checkbox, followed by a hint line while
    /// record-only mode is in effect.
    /// </summary>
    private void RenderRoleActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(112, "div");
        builder.AddAttribute(113, "class", "d-flex align-items-center flex-wrap");

        builder.OpenComponent<DropdownSelector<int>>(114);
        builder.AddComponentParameter(115, "Items", AvailableRoleItems);
        builder.AddComponentParameter(116, "SelectedValue", _roleToAssign);
        builder.AddComponentParameter(117, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, v => _roleToAssign = v));
        builder.AddComponentParameter(118, "DefaultLabel", LocalizationHelper.Localize<UserRoles>(this, "Placeholder_SelectUserRole"));
        // Search appears only for more than five choices; for example six choices show it and five
        // do not.
        builder.AddComponentParameter(119, "ShowSearch", AvailableRoleItems.Length > 5);
        builder.AddComponentParameter(120, "SearchPlaceholder", LocalizationHelper.Localize<UserRoles>(this, "Search"));
        builder.AddComponentParameter(121, "NoItemsText", LocalizationHelper.Localize<UserRoles>(this, "NoUserRolesFound"));
        // Enabled by CanRecord rather than CanChange, so a role can still be picked on a read-only
        // tenant for recording.
        builder.AddComponentParameter(122, "Disabled", !CanRecord || AvailableRoleItems.Length == 0);
        builder.AddComponentParameter(123, "Class", "styled-as-input mr-2");
        builder.CloseComponent();

        builder.OpenComponent<Button>(125);
        builder.AddComponentParameter(126, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(127, "IconClass", "brilalin-plus");
        builder.AddComponentParameter(128, "Access", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddComponentParameter(129, "IsLoading", _isPreviewingAssign || _isRecording);
        // Enabled by whichever rule fits the current mode, and only once a role is picked.
        builder.AddComponentParameter(130, "Disabled", !CanAssign || _roleToAssign <= 0);
        builder.AddComponentParameter(131, "OnClick", EventCallback.Factory.Create(this, AssignAsync));
        builder.AddAttribute(132, "ChildContent", (RenderFragment)(button =>
            button.AddContent(133, LocalizationHelper.Localize<UserRoles>(this,
                RecordOnlyEffective ? "Button_RecordUserRole" : "Button_AssignUserRole"))));
        builder.CloseComponent();

        builder.OpenComponent<CheckBox>(135);
        builder.AddComponentParameter(136, "Label", LocalizationHelper.Localize<UserRoles>(this, "RecordOnly"));
        builder.AddComponentParameter(137, "Class", "selection-control-field ml-3");
        // Shows the effective mode, so on a read-only tenant it appears ticked and disabled.
        builder.AddComponentParameter(138, "Checked", RecordOnlyEffective);
        builder.AddComponentParameter(139, "Disabled", IsReadOnly || AnyBusy || !CanRecord);
        // Writes only the checkbox value; the tenant's read-only state still overrides it.
        builder.AddComponentParameter(140, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _recordOnly = value));
        builder.CloseComponent();

        builder.CloseElement();

        if (RecordOnlyEffective)
        {
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "text-muted small mt-1");
            builder.AddContent(143, LocalizationHelper.Localize<UserRoles>(this, "RecordOnly_Hint"));
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Columns: sortable role name, assignment text, and a remove link that opens the remove
    /// preview for its row.
    /// </summary>
    private void RenderRoleColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<UserRoleReferenceUi>>(145);
        builder.AddComponentParameter(146, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_UserRole"));
        builder.AddComponentParameter(147, "For", (Expression<Func<UserRoleReferenceUi, object>>)(x => x.Name));
        builder.AddComponentParameter(148, "Sortable", true);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleReferenceUi>>(150);
        builder.AddComponentParameter(151, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_Assigned"));
        // Filled from the details dictionary, so it is blank for roles without details or when the
        // details call failed.
        builder.AddAttribute(152, "ChildContent", (RenderFragment<UserRoleReferenceUi>)(context => cell =>
            cell.AddContent(153, AssignmentText(context.Id))));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleReferenceUi>>(155);
        builder.AddComponentParameter(156, "Width", (int?)60);
        builder.AddComponentParameter(157, "Class", "text-right");
        builder.AddAttribute(158, "ChildContent", (RenderFragment<UserRoleReferenceUi>)(context => cell =>
        {
            cell.OpenComponent<LinkButton>(159);
            cell.AddComponentParameter(160, "IconClass", "brilalin-cross");
            cell.AddComponentParameter(161, "Access", (AuthAccessType?)AuthAccessType.Edit);
            cell.AddComponentParameter(162, "Disabled", !CanRemove);
            // On a read-only tenant the title announces a forget-only removal; the preview decides
            // what actually happens.
            cell.AddComponentParameter(163, "Title", IsReadOnly
                ? LocalizationHelper.Localize<UserRoles>(this, "Button_RemoveUserRole_ForgetOnly")
                : LocalizationHelper.Localize<UserRoles>(this, "Button_RemoveUserRole"));
            // Captures the row, so the preview targets the role in that row.
            cell.AddComponentParameter(164, "OnClick", EventCallback.Factory.Create(this, () => PreviewRemoveAsync(context)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The panel's collapsed state is bound both ways through OnHistoryToggledAsync, which starts
    /// the lazy load. The body shows a spinner, an error with retry, or the table.
    /// </summary>
    private void RenderHistory(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(169);
        builder.AddComponentParameter(170, "ThinLayout", true);
        builder.AddComponentParameter(171, "BodyClass", "mw-100");
        builder.AddComponentParameter(172, "Collapsed", _historyCollapsed);
        builder.AddComponentParameter(173, "CollapsedChanged", EventCallback.Factory.Create<bool>(this, OnHistoryToggledAsync));
        builder.AddAttribute(174, "Header", (RenderFragment)(header =>
            header.AddContent(175, LocalizationHelper.Localize<UserRoles>(this, "Title_History"))));
        builder.AddAttribute(176, "Body", (RenderFragment)(body =>
        {
            if (_historyLoading)
            {
                body.OpenComponent<Spinner>(177);
                body.AddComponentParameter(178, "CustomLabel", LocalizationHelper.Localize<UserRoles>(this, "Loading_History"));
                body.CloseComponent();
                // Returning here leaves the body with only the spinner.
                return;
            }

            if (_historyLoadFailed)
            {
                body.OpenComponent<Alert>(179);
                body.AddComponentParameter(180, "Style", AlertStyle.Danger);
                body.AddComponentParameter(181, "Class", "py-2 mb-2");
                body.AddAttribute(182, "ChildContent", (RenderFragment)(alert =>
                {
                    alert.AddContent(183, LocalizationHelper.Localize<UserRoles>(this, "Error_HistoryFailed"));
                    alert.OpenComponent<Button>(185);
                    alert.AddComponentParameter(186, "Style", ButtonStyle.Secondary);
                    alert.AddComponentParameter(187, "Size", ButtonSize.Small);
                    alert.AddComponentParameter(188, "Class", "ml-2");
                    // The retry goes straight to LoadHistoryAsync, whose guard ignores it while a
                    // fetch is running.
                    alert.AddComponentParameter(189, "OnClick", EventCallback.Factory.Create(this, LoadHistoryAsync));
                    alert.AddAttribute(190, "ChildContent", (RenderFragment)(button =>
                        button.AddContent(191, LocalizationHelper.Localize<UserRoles>(this, "Button_Retry"))));
                    alert.CloseComponent();
                }));
                body.CloseComponent();
                return;
            }

            body.OpenComponent<SimpleTable<UserRoleAssignmentHistoryEntryUi>>(192);
            body.AddComponentParameter(193, "ShowInPanel", false);
            body.AddComponentParameter(194, "ShowColumnVisibility", false);
            body.AddComponentParameter(195, "ShowPageSize", false);
            // The history table pages in tens, unlike the other tables, which show every row.
            body.AddComponentParameter(196, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
            body.AddComponentParameter(197, "EmptyTableText", LocalizationHelper.Localize<UserRoles>(this, "Info_NoHistory"));
            body.AddComponentParameter(198, "Data", new Func<Task<UserRoleAssignmentHistoryEntryUi[]>>(() => Task.FromResult(_history)));
            body.AddAttribute(199, "Columns", (RenderFragment)RenderHistoryColumns);
            body.CloseComponent();

            // Reaching the requested maximum adds a note, because older entries may not be
            // included.
            if (_history.Length >= HistoryTop)
            {
                body.OpenElement(226, "div");
                body.AddAttribute(227, "class", "text-muted small mt-2");
                body.AddContent(228, LocalizationHelper.LocalizeFormat<UserRoles>(this, "Info_HistoryTop", HistoryTop));
                body.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Columns: sortable local date, localized action, sortable role name, actor and source. The
    /// last two use the same text rules as the Assigned column.
    /// </summary>
    private void RenderHistoryColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(200);
        builder.AddComponentParameter(201, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_Date"));
        builder.AddComponentParameter(202, "For", (Expression<Func<UserRoleAssignmentHistoryEntryUi, object>>)(x => x.Date));
        builder.AddComponentParameter(203, "Sortable", true);
        builder.AddAttribute(204, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(context => cell =>
            cell.AddContent(205, context.Date.ToLocalTime().ToString("g"))));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(207);
        builder.AddComponentParameter(208, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_Action"));
        builder.AddAttribute(209, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(context => cell =>
            cell.AddContent(210, LocalizationHelper.Localize(context.Action))));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(212);
        builder.AddComponentParameter(213, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_UserRole"));
        builder.AddComponentParameter(214, "For", (Expression<Func<UserRoleAssignmentHistoryEntryUi, object>>)(x => x.UserRoleName));
        builder.AddComponentParameter(215, "Sortable", true);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(217);
        builder.AddComponentParameter(218, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_By"));
        builder.AddAttribute(219, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(context => cell =>
            cell.AddContent(220, ByText(context.ByName, context.ByUserId))));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleAssignmentHistoryEntryUi>>(222);
        builder.AddComponentParameter(223, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_Source"));
        builder.AddAttribute(224, "ChildContent", (RenderFragment<UserRoleAssignmentHistoryEntryUi>)(context => cell =>
            cell.AddContent(225, SourceText(context.Source, context.SourceDetail))));
        builder.CloseComponent();
    }

    /// <summary>
    /// A live result with assigned roles gives the full issues table with fix buttons. Without a
    /// live result, any cached issue texts are shown as a plain list with a note. A live result
    /// with no roles shows nothing.
    /// </summary>
    private void RenderIssues(RenderTreeBuilder builder)
    {
        if (_compliance != null && _assigned.Count > 0)
        {
            builder.OpenComponent<CollapsedPanel>(229);
            builder.AddComponentParameter(230, "ThinLayout", true);
            builder.AddComponentParameter(231, "BodyClass", "mw-100");
            builder.AddAttribute(232, "Header", (RenderFragment)(header =>
                header.AddContent(233, LocalizationHelper.Localize<UserRoles>(this, "Title_ComplianceIssues"))));
            builder.AddAttribute(234, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<SimpleTable<UserRoleIssueUi>>(235);
                body.AddComponentParameter(236, "ShowInPanel", false);
                body.AddComponentParameter(237, "ShowPager", false);
                body.AddComponentParameter(238, "ShowPageSize", false);
                body.AddComponentParameter(239, "ShowColumnVisibility", false);
                body.AddComponentParameter(240, "EmptyTableText", NoIssuesText);
                // Reads the live result at reload time, so a new check appears after
                // ReloadTablesAsync.
                body.AddComponentParameter(241, "Data", new Func<Task<UserRoleIssueUi[]>>(() =>
                    Task.FromResult(_compliance?.Issues.ToArray() ?? Array.Empty<UserRoleIssueUi>())));
                body.AddAttribute(242, "ActionsBar", (RenderFragment)(actions =>
                {
                    actions.OpenElement(243, "div");
                    actions.AddAttribute(244, "class", "d-flex align-items-center");
                    actions.OpenComponent<Button>(245);
                    actions.AddComponentParameter(246, "Style", ButtonStyle.Primary);
                    actions.AddComponentParameter(247, "IconClass", "brilalin-check");
                    actions.AddComponentParameter(248, "Access", (AuthAccessType?)AuthAccessType.Edit);
                    // Disabled when live changes are blocked or no issue can be fixed.
                    actions.AddComponentParameter(249, "Disabled", !CanChange || !_compliance.Issues.Any(i => i.CanFix));
                    actions.AddComponentParameter(250, "title", IsReadOnly
                        ? LocalizationHelper.Localize<UserRoles>(this, "ReadOnlyTenant_Short")
                        : null);
                    actions.AddComponentParameter(251, "OnClick", EventCallback.Factory.Create(this,
                        () => PreviewFixAsync(_compliance.Issues.Where(i => i.CanFix).ToList(), true)));
                    actions.AddAttribute(252, "ChildContent", (RenderFragment)(button =>
                        button.AddContent(253, LocalizationHelper.Localize<UserRoles>(this, "Button_FixAll"))));
                    actions.CloseComponent();
                    actions.CloseElement();
                }));
                body.AddAttribute(254, "Columns", (RenderFragment)RenderIssueColumns);
                body.AddComponentReferenceCapture(292, value => _issuesTable = (SimpleTable<UserRoleIssueUi>)value);
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else if (_compliance == null && _status.Issues.Length != 0)
        {
            // Read-only fallback: cached issue texts with no fix actions, since no live result
            // exists.
            builder.OpenComponent<CollapsedPanel>(293);
            builder.AddComponentParameter(294, "ThinLayout", true);
            builder.AddComponentParameter(295, "BodyClass", "mw-100");
            builder.AddAttribute(296, "Header", (RenderFragment)(header =>
                header.AddContent(297, LocalizationHelper.Localize<UserRoles>(this, "Title_ComplianceIssues"))));
            builder.AddAttribute(298, "Body", (RenderFragment)(body =>
            {
                body.OpenElement(299, "ul");
                body.AddAttribute(300, "class", "mb-2");

                foreach (var issue in _status.Issues)
                {
                    body.OpenElement(301, "li");
                    body.AddContent(302, issue);
                    body.CloseElement();
                }

                body.CloseElement();
                body.OpenElement(304, "div");
                body.AddAttribute(305, "class", "text-muted small");
                body.AddContent(306, LocalizationHelper.Localize<UserRoles>(this, "Info_CachedIssues"));
                body.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Columns: issue text with conflict and pending badges, current value, roles requiring it, and
    /// a per-row fix button.
    /// </summary>
    private void RenderIssueColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<UserRoleIssueUi>>(255);
        builder.AddComponentParameter(256, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_Issue"));
        builder.AddAttribute(257, "ChildContent", (RenderFragment<UserRoleIssueUi>)(context => cell =>
        {
            cell.AddContent(258, context.Description);

            if (context.IsConflict)
            {
                cell.OpenElement(259, "span");
                cell.AddAttribute(260, "class", "badge badge-danger ml-1");
                cell.AddContent(261, LocalizationHelper.Localize<UserRoles>(this, "Badge_Conflict"));
                cell.CloseElement();
            }

            // The reason why an issue cannot be fixed appears inside this cell only for pending
            // issues; for other issues it appears as the fix button's tooltip.
            if (context.IsPending)
            {
                cell.OpenElement(262, "span");
                cell.AddAttribute(263, "class", "badge badge-secondary ml-1");
                cell.AddContent(264, LocalizationHelper.Localize<UserRoles>(this, "Badge_Pending"));
                cell.CloseElement();

                if (!string.IsNullOrEmpty(context.CannotFixReason))
                {
                    cell.OpenElement(265, "div");
                    cell.AddAttribute(266, "class", "text-muted small");
                    cell.AddContent(267, context.CannotFixReason);
                    cell.CloseElement();
                }
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleIssueUi>>(269);
        builder.AddComponentParameter(270, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_Current"));
        builder.AddAttribute(271, "ChildContent", (RenderFragment<UserRoleIssueUi>)(context => cell =>
            cell.AddContent(272, string.IsNullOrEmpty(context.ActualValue) ? "-" : context.ActualValue)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleIssueUi>>(274);
        builder.AddComponentParameter(275, "Title", LocalizationHelper.Localize<UserRoles>(this, "Column_RequiredBy"));
        builder.AddAttribute(276, "ChildContent", (RenderFragment<UserRoleIssueUi>)(context => cell =>
            cell.AddContent(277, string.Join(", ", context.RoleNames))));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<UserRoleIssueUi>>(279);
        builder.AddComponentParameter(280, "Width", (int?)90);
        builder.AddComponentParameter(281, "Class", "text-right");
        builder.AddAttribute(282, "ChildContent", (RenderFragment<UserRoleIssueUi>)(context => cell =>
        {
            cell.OpenComponent<Button>(283);
            cell.AddComponentParameter(284, "Style", ButtonStyle.Secondary);
            cell.AddComponentParameter(285, "Size", ButtonSize.Small);
            cell.AddComponentParameter(286, "Access", (AuthAccessType?)AuthAccessType.Edit);
            cell.AddComponentParameter(287, "Disabled", !context.CanFix || !CanChange);
            // Unfixable rows explain why through the tooltip of their disabled button.
            cell.AddComponentParameter(288, "title", context.CanFix
                ? LocalizationHelper.Localize<UserRoles>(this, "Button_Fix_Tooltip")
                : context.CannotFixReason);
            cell.AddComponentParameter(289, "OnClick", EventCallback.Factory.Create(this,
                () => PreviewFixAsync(new List<UserRoleIssueUi> { context }, false)));
            cell.AddAttribute(290, "ChildContent", (RenderFragment)(button =>
                button.AddContent(291, LocalizationHelper.Localize<UserRoles>(this, "Button_Fix"))));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The dialog's own OK and Cancel buttons are hidden and CloseOnOk is false. The custom buttons
    /// below call Close and ConfirmAsync, and ConfirmAsync closes the dialog only after a
    /// successful call.
    /// </summary>
    private void RenderConfirmDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(307);
        builder.AddComponentParameter(308, "Title", _confirmTitle);
        builder.AddComponentParameter(309, "Width", "720px");
        builder.AddComponentParameter(310, "Scrollable", true);
        builder.AddComponentParameter(311, "ShowMessageBox", true);
        builder.AddComponentParameter(312, "ShowOkButton", false);
        builder.AddComponentParameter(313, "ShowCancelButton", false);
        builder.AddComponentParameter(314, "CloseOnOk", false);
        builder.AddAttribute(315, "ChildContent", (RenderFragment)(dialog =>
        {
            // The forget-only text replaces the no-changes text, but change and kept lists below
            // can still appear.
            if (_forgetOnly)
            {
                dialog.OpenElement(316, "p");
                dialog.AddContent(317, LocalizationHelper.Localize<UserRoles>(this, "Confirm_ForgetOnly"));
                dialog.CloseElement();
            }
            else if (_changes.Count == 0 && _kept.Count == 0)
            {
                dialog.OpenElement(318, "p");
                dialog.AddContent(319, NoChangesText);
                dialog.CloseElement();
            }

            // Change rows get checkboxes. A mailbox-size row adds a licenses note above them.
            if (_changes.Count > 0)
            {
                dialog.OpenElement(320, "p");
                dialog.AddContent(321, LocalizationHelper.Localize<UserRoles>(this, "Confirm_Intro"));
                dialog.CloseElement();

                if (_changes.Any(c => c.Kind == UserRoleSettingKindUi.MailboxSize))
                {
                    dialog.OpenElement(322, "p");
                    dialog.AddAttribute(323, "class", "text-muted small");
                    dialog.AddContent(324, LocalizationHelper.Localize<UserRoles>(this, "Confirm_Licenses"));
                    dialog.CloseElement();
                }

                foreach (var change in _changes)
                {
                    dialog.OpenElement(325, "div");
                    dialog.AddAttribute(326, "class", "mb-1");
                    dialog.OpenComponent<CheckBox>(327);
                    dialog.AddComponentParameter(328, "Label", change.Description);
                    // Rows that cannot be applied show unchecked and disabled, and ConfirmAsync
                    // skips them whatever their Selected flag says.
                    dialog.AddComponentParameter(329, "Checked", change.Selected && change.CanApply);
                    dialog.AddComponentParameter(330, "Class", "selection-control-field");
                    dialog.AddComponentParameter(331, "Disabled", !change.CanApply);
                    // Sets Selected on the change object itself, which ConfirmAsync reads when
                    // building the key list.
                    dialog.AddComponentParameter(332, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => change.Selected = value));
                    dialog.CloseComponent();

                    if (!string.IsNullOrEmpty(change.Warning))
                    {
                        dialog.OpenElement(333, "div");
                        dialog.AddAttribute(334, "class", "text-muted small ml-4");
                        dialog.AddContent(335, change.Warning);
                        dialog.CloseElement();
                    }

                    dialog.CloseElement();
                }
            }

            // Kept settings are listed for information only and are never sent.
            if (_kept.Count > 0)
            {
                dialog.OpenElement(336, "p");
                dialog.AddAttribute(337, "class", "mt-3 mb-1");
                dialog.OpenElement(338, "strong");
                dialog.AddContent(339, LocalizationHelper.Localize<UserRoles>(this, "Confirm_Kept"));
                dialog.CloseElement();
                dialog.CloseElement();
                dialog.OpenElement(341, "ul");
                dialog.AddAttribute(342, "class", "small");

                foreach (var kept in _kept)
                {
                    dialog.OpenElement(343, "li");
                    dialog.AddContent(344, kept.Description);

                    if (!string.IsNullOrEmpty(kept.Warning))
                    {
                        dialog.OpenElement(345, "span");
                        dialog.AddAttribute(346, "class", "text-muted");
                        dialog.AddContent(347, " - ");
                        dialog.AddContent(348, kept.Warning);
                        dialog.CloseElement();
                    }

                    dialog.CloseElement();
                }

                dialog.CloseElement();
            }

            // Each conflict from the preview becomes a warning showing its title and the roles
            // involved.
            foreach (var conflict in _conflicts)
            {
                dialog.OpenComponent<Alert>(349);
                dialog.AddComponentParameter(350, "Style", AlertStyle.Warning);
                dialog.AddComponentParameter(351, "Class", "py-2 mb-2");
                dialog.AddAttribute(352, "ChildContent", (RenderFragment)(alert =>
                    alert.AddContent(353, LocalizationHelper.LocalizeFormat<UserRoles>(this, "Confirm_NewConflict",
                        ConflictTitle(conflict), conflict.RoleNames))));
                dialog.CloseComponent();
            }

            dialog.OpenElement(354, "div");
            dialog.AddAttribute(355, "class", "d-flex justify-content-end mt-3 mb-3");

            dialog.OpenComponent<Button>(356);
            dialog.AddComponentParameter(357, "Style", ButtonStyle.Secondary);
            dialog.AddComponentParameter(358, "Class", "mr-2");
            // Cancel only closes the dialog. _pending stays armed until the next preview
            // overwrites it.
            dialog.AddComponentParameter(359, "OnClick", EventCallback.Factory.Create(this, () => _confirmDialog.Close()));
            dialog.AddComponentParameter(360, "Disabled", _isBusy);
            dialog.AddAttribute(361, "ChildContent", (RenderFragment)(button =>
                button.AddContent(362, LocalizationHelper.Localize<UserRoles>(this, "Cancel"))));
            dialog.CloseComponent();

            dialog.OpenComponent<Button>(364);
            dialog.AddComponentParameter(365, "Style", ButtonStyle.Primary);
            dialog.AddComponentParameter(366, "OnClick", EventCallback.Factory.Create(this, ConfirmAsync));
            dialog.AddComponentParameter(367, "IsLoading", _isBusy);
            // Disabled while any busy operation runs; ConfirmAsync also ignores a click while
            // _isBusy is set.
            dialog.AddComponentParameter(368, "Disabled", _isBusy);
            dialog.AddAttribute(369, "ChildContent", (RenderFragment)(button =>
                button.AddContent(370, LocalizationHelper.Localize<UserRoles>(this, "Button_Confirm"))));
            dialog.CloseComponent();

            dialog.CloseElement();
        }));
        // Captures the dialog so the preview methods and ConfirmAsync can open and close it.
        builder.AddComponentReferenceCapture(371, value => _confirmDialog = (ModalDialog)value);
        builder.CloseComponent();
    }
}
