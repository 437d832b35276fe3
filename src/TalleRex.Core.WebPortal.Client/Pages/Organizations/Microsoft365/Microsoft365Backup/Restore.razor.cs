/*
 * Drives a restore page for Microsoft 365 backups: loads the organization's protection overview,
 * then units for the chosen policy, then restore points for the chosen units and date window, and
 * starts a full or single-unit Exchange granular restore from the result. Each input handler
 * clears the results that depend on it, so a restore always uses a search made from the current
 * inputs. Started sessions go into a sessions table that polls on a timer while any session is
 * activating or active. The table keeps one expanded row whose detail is fetched again on every
 * refresh. Failures from the backup controller are stored as ErrorMessage objects or shown as
 * toasts rather than thrown.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

/// <summary>
/// Microsoft 365 backup restore page — pick a policy and its protection units, search their restore
/// points in a date window (oldest or latest preferred), then restore them to a new destination or,
/// for an administrator, in place. A single Exchange unit also allows a granular restore of matching
/// mail items. Restore sessions are listed below, refreshed while running, with their item level
/// detail expandable.
/// </summary>
[Route("/organizations/microsoft-365/backup/restore")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class Restore : ComponentBase, IDisposable
{
    [Inject]
    private IMicrosoft365BackupController BackupProxy { get; set; } = default!;

    [Inject]
    private AuthStateProvider Auth { get; set; } = default!;

    [Inject]
    private MenuSingleton Menu { get; set; } = default!;

    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    /// <summary>Refresh cadence for the restore sessions table.</summary>
    private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Organization id from the menu defaults; while it is null every load and action returns
    /// early, leaving the page empty.
    /// </summary>
    private int? _orgItemId;
    private M365BackupProtectionOverviewUi? _overview;

    private string? _selectedPolicyId;
    private M365BackupProtectionUnitListUi? _units;
    private IReadOnlyList<string> _selectedUnitIds = Array.Empty<string>();
    private bool _canRestoreInPlace;

    private bool _isSearching, _isStarting;
    private M365BackupRestorePointSearchUi? _search;
    /// <summary>
    /// Defaults to a window from midnight thirty days ago to now. Both ends are marked Unspecified,
    /// which ToUniversalTime treats as local time when they are sent.
    /// </summary>
    private DateTime _windowStart = DateTime.SpecifyKind(DateTime.Today.AddDays(-30), DateTimeKind.Unspecified);
    private DateTime _windowEnd = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
    private string _preference = "latest";
    /// <summary>
    /// Starts as in-place but is forced to "new" during initialization for any user who is not an
    /// administrator.
    /// </summary>
    private string _destination = "inPlace";

    /// <summary>Granular query matched against the mail items of the selected Exchange unit.</summary>
    private string? _granularQuery;
    private bool _isBrowsing;
    private M365BackupRestorePointSearchUi? _browse;

    private bool _overviewLoaded;

    private SimpleTable<M365BackupRestoreSessionUi>? _sessionsTable;
    private string? _sessionsError;
    /// <summary>
    /// Holds per-session detail keyed by session id, ignoring case to match the other session id
    /// comparisons in this class.
    /// </summary>
    private readonly Dictionary<string, M365BackupRestoreSessionUi> _sessionDetails = new(
        StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Counts the detail loads that succeeded; it is raised each time an entry in _sessionDetails
    /// is replaced.
    /// </summary>
    private int _detailsVersion;
    /// <summary>
    /// Holds the session returned by the last successful start until the service's own list
    /// includes it.
    /// </summary>
    private M365BackupRestoreSessionUi? _startedSession;
    private bool _isRefreshing;
    /// <summary>
    /// Non-null exactly while a poll loop is running; UpdatePolling uses it to keep that loop
    /// single.
    /// </summary>
    private CancellationTokenSource? _pollCts;
    private M365BackupRestoreSessionUi? _expandedSession;

    /// <summary>True while any operation is in flight.</summary>
    private bool IsBusy => _isSearching || _isStarting || _isBrowsing;

    /// <summary>True while restore is locked by the service (too many active restores).</summary>
    private bool IsRestoreLocked => string.Equals(_overview?.ServiceStatus, "restoreLocked", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Rounds the remaining time up to whole days and never goes below zero. For example, 1.2 days
    /// left gives 2, a past date gives 0 and null gives 0.
    /// </summary>
    private static int DaysLeft(DateTime? value)
    {
        if (!value.HasValue) return 0;
        return Math.Max(0, (int)Math.Ceiling((value.Value - DateTime.UtcNow).TotalDays));
    }

    /// <summary>True when the only selected unit is an Exchange unit — granular restore then applies.</summary>
    private bool SingleExchangeUnitSelected =>
        _selectedUnitIds.Count == 1
        && string.Equals(_overview?.Policies.FirstOrDefault(p => p.Id == _selectedPolicyId)?.Workload,
            "Exchange", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Clearing _browse matters because its SearchResponseId belongs to the old query and
    /// StartGranularRestore would otherwise restore from it.
    /// </summary>
    private void OnGranularQueryChanged(string value)
    {
        _granularQuery = value;
        _browse = null;
    }

    /// <summary>Step 1: search the restore points of the single selected Exchange unit, matching a granular query against the email item metadata.</summary>
    private async Task BrowseItems()
    {
        // Browsing needs an organization, exactly one unit under an Exchange policy and a query
        // that is not blank.
        if (!_orgItemId.HasValue || !SingleExchangeUnitSelected || string.IsNullOrWhiteSpace(_granularQuery)) return;
        // An end equal to the start counts as empty and is rejected too.
        if (_windowEnd <= _windowStart)
        {
            await JsHelper.ToastWarning(JS, LocalizationHelper.Localize(this, "WindowEndsBeforeStart"), timeout: 5000);
            return;
        }

        _isBrowsing = true;
        try
        {
            // Only the first and only selected unit is searched. The query is trimmed, and both
            // window ends are converted to UTC for the service.
            _browse = await BackupProxy.BrowseM365BackupRestorePoints(_orgItemId.Value, _selectedUnitIds.First(),
                _windowStart.ToUniversalTime(), _windowEnd.ToUniversalTime(), _granularQuery.Trim());
        }
        catch (Exception ex)
        {
            // A failure becomes a result that only carries the message, so the page can show it in
            // place of the results.
            _browse = new M365BackupRestorePointSearchUi { ErrorMessage = ex.Message };
        }
        finally { _isBrowsing = false; }
    }

    private Task<M365BackupRestorePointUi[]> LoadBrowsePoints()
    {
        return Task.FromResult(_browse?.RestorePoints.ToArray() ?? Array.Empty<M365BackupRestorePointUi>());
    }

    /// <summary>Step 2: start a granular restore of one found restore point, behind a confirmation.</summary>
    private async Task StartGranularRestore(M365BackupRestorePointUi rp)
    {
        // Requires a prior browse, because the granular restore is tied to that browse's search
        // response.
        if (!_orgItemId.HasValue || _browse is null || string.IsNullOrEmpty(rp.Id)) return;
        if (string.IsNullOrEmpty(_browse.SearchResponseId))
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize(this, "GranularNoSearchId"), timeout: 5000);
            return;
        }
        // The confirmation shows the hit count, with a missing count shown as 0, the local
        // protection time and the localized destination. A "no" ends the method before anything is
        // started.
        if (!await JsHelper.ConfirmYesNo(JS, LocalizationHelper.LocalizeFormat(this, "ConfirmGranularRestore", rp.ArtifactHitCount ?? 0,
            FormatDate(rp.ProtectionDateTime), _destination == "new" ? LocalizationHelper.Localize(this, "DestinationNew") : LocalizationHelper.Localize(this, "DestinationInPlace"))))
        {
            return;
        }

        _isStarting = true;
        // Forces a render before the awaited call so the busy state shows while the restore
        // starts.
        StateHasChanged();
        try
        {
            var session = await BackupProxy.StartM365BackupGranularRestore(_orgItemId.Value,
                workloadName: "Exchange",
                restorePointId: rp.Id,
                searchResponseId: _browse.SearchResponseId,
                destinationType: _destination,
                activate: true);
            // The session reports failure, draft and started states in that order of precedence. A
            // failed start still clears the browse and goes to ShowStartedSession, which only
            // lists sessions that succeeded and have an id.
            if (!session.Succeeded)
            {
                await JsHelper.ToastError(JS, session.ErrorMessage ?? LocalizationHelper.Localize(this, "RestoreStartFailed"), timeout: 5000);
            }
            else if (session.IsDraft)
            {
                await JsHelper.ToastWarning(JS, LocalizationHelper.Localize(this, "RestoreStillDraft"), timeout: 5000);
            }
            else
            {
                await JsHelper.ToastSuccess(JS, LocalizationHelper.LocalizeFormat(this, "RestoreStarted", session.TotalArtifacts),
                    timeout: 5000);
            }
            _browse = null;
            await ShowStartedSession(session);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isStarting = false;
        }
    }

    /// <summary>
    /// Labels read "workload — name (protected/total)", e.g. "Exchange — Mail (3/5)". A policy
    /// without an id gets an empty-string value.
    /// </summary>
    private DropdownItem<string>[] PolicyItems => (_overview?.Policies ?? new List<M365BackupProtectionPolicyUi>())
        .Select(p => new DropdownItem<string>(
            p.Id ?? string.Empty,
            $"{p.Workload} — {p.DisplayName} ({p.ProtectedUnitCount}/{p.UnitCount})"))
        .ToArray();

    private DropdownItem<string>[] PreferenceItems =>
    [
        new DropdownItem<string>("latest", LocalizationHelper.Localize(this, "PreferenceLatest")),
        new DropdownItem<string>("oldest", LocalizationHelper.Localize(this, "PreferenceOldest"))
    ];

    /// <summary>
    /// The in-place entry gets a flag built from !_canRestoreInPlace, so it differs for
    /// non-administrators, who were already moved to "new".
    /// </summary>
    private DropdownItem<string>[] DestinationItems =>
    [
        new DropdownItem<string>("inPlace", LocalizationHelper.Localize(this, "DestinationInPlace"), !_canRestoreInPlace),
        new DropdownItem<string>("new", LocalizationHelper.Localize(this, "DestinationNew"))
    ];

    protected override async Task OnInitializedAsync()
    {
        // The org id must be set before LoadOverview runs, since the overview and every call after
        // it depend on it.
        var defaults = await Menu.Defaults.Value;
        _orgItemId = defaults.OrgId;

        var user = await Auth.GetCurrentUser();
        // Only the Administrator role may restore in place; every other role gets the
        // new-destination default.
        _canRestoreInPlace = user.Role == UserRoleUi.Administrator;
        if (!_canRestoreInPlace) _destination = "new";

        await LoadOverview();
        await base.OnInitializedAsync();
    }

    private async Task LoadOverview()
    {
        // Without an organization the page is still marked loaded, so it stops waiting and shows
        // nothing further.
        if (!_orgItemId.HasValue)
        {
            _overviewLoaded = true;
            return;
        }
        try
        {
            _overview = await BackupProxy.GetM365BackupProtectionOverview(_orgItemId.Value);

            // Start with the first policy that protects any unit.
            var preferred = _overview.Policies.FirstOrDefault(p => p.ProtectedUnitCount > 0)
                ?? _overview.Policies.FirstOrDefault();

            if (preferred?.Id is not null)
            {
                // Loads the units of the preselected policy the same way a user's choice would.
                await OnPolicyChanged(preferred.Id);
            }
        }
        catch (Exception ex)
        {
            _overview = new M365BackupProtectionOverviewUi { ErrorMessage = ex.Message };
        }
        finally
        {
            // Set in finally so the page leaves its loading state even after a failure.
            _overviewLoaded = true;
        }
    }

    private async Task OnPolicyChanged(string policyId)
    {
        // Resets the units, the search and the unit selection before loading, so nothing from the
        // previous policy can be restored.
        _selectedPolicyId = policyId;
        _units = null;
        _search = null;
        _selectedUnitIds = Array.Empty<string>();

        if (!_orgItemId.HasValue || string.IsNullOrEmpty(policyId)) return;
        var workload = _overview?.Policies.FirstOrDefault(p => p.Id == policyId)?.Workload;
        // An id not found among the overview's policies leaves the units empty instead of calling
        // the service.
        if (workload is null) return;

        try
        {
            _units = await BackupProxy.GetM365BackupProtectionUnits(_orgItemId.Value, workload, policyId);
        }
        catch (Exception ex)
        {
            _units = new M365BackupProtectionUnitListUi { ErrorMessage = ex.Message };
        }
    }

    /// <summary>
    /// Only restorable units with an id are offered, so a selection never contains an empty id.
    /// </summary>
    private DropdownSelectorItem<string>[] UnitItems => (_units?.Units ?? [])
        .Where(u => u.IsRestorable && !string.IsNullOrEmpty(u.Id))
        .Select(u => new DropdownSelectorItem<string>(u.Id!, UnitLabel(u)))
        .ToArray();

    /// <summary>
    /// A new selection clears both result sets, since those were searched for the old units.
    /// </summary>
    private void OnUnitsChanged(IReadOnlyList<string> unitIds)
    {
        _selectedUnitIds = unitIds;
        _search = null;
        _browse = null;
    }

    private void OnStartChanged(DateTime? value)
    {
        // A cleared input (null) keeps the previous start, but the results are still dropped.
        if (value.HasValue) _windowStart = value.Value;
        _search = null;
        _browse = null;
    }

    private void OnEndChanged(DateTime? value)
    {
        // As with the start, a null value keeps the old end and the results are still reset.
        if (value.HasValue) _windowEnd = value.Value;
        _search = null;
        _browse = null;
    }

    /// <summary>Step 1: ask the vault for the restore points of the chosen units in the date window, with the requested preference.</summary>
    private async Task SearchRestorePoints()
    {
        // Nothing to search without an organization or at least one selected unit.
        if (!_orgItemId.HasValue || _selectedUnitIds.Count == 0) return;
        if (_windowEnd <= _windowStart)
        {
            await JsHelper.ToastWarning(JS, LocalizationHelper.Localize(this, "WindowEndsBeforeStart"), timeout: 5000);
            return;
        }

        _isSearching = true;
        try
        {
            // All selected units are searched in one call. _preference, "latest" or "oldest",
            // picks which restore point per unit the service returns.
            _search = await BackupProxy.SearchM365BackupRestorePoints(
                _orgItemId.Value, _selectedUnitIds.ToArray(),
                _windowStart.ToUniversalTime(), _windowEnd.ToUniversalTime(), _preference);
        }
        catch (Exception ex)
        {
            _search = new M365BackupRestorePointSearchUi { ErrorMessage = ex.Message };
        }
        finally
        {
            _isSearching = false;
        }
    }

    /// <summary>Step 2: restore the found restore points into the chosen destination.</summary>
    private async Task StartRestore()
    {
        // Requires a search with at least one restore point; the ids sent are those restore
        // points' ids, with empty ones dropped.
        if (!_orgItemId.HasValue || _search is null || _search.RestorePoints.Count == 0) return;
        var unitIds = _search.RestorePoints.Select(rp => rp.Id).Where(id => !string.IsNullOrEmpty(id)).ToArray();

        // The workload comes from the selected policy because the start call is made per workload.
        var workload = _overview?.Policies.FirstOrDefault(p => p.Id == _selectedPolicyId)?.Workload;
        if (workload is null) return;

        if (!await JsHelper.ConfirmYesNo(JS, LocalizationHelper.LocalizeFormat(this, "ConfirmStartRestore",
            _search.RestorePoints.Count, workload,
            _destination == "new" ? LocalizationHelper.Localize(this, "DestinationNew") : LocalizationHelper.Localize(this, "DestinationInPlace"))))
        {
            return;
        }

        _isStarting = true;
        StateHasChanged();
        try
        {
            var session = await BackupProxy.StartM365BackupRestore(_orgItemId.Value, workloadName: workload,
                restorePointIds: unitIds, destinationType: _destination, activate: true);
            if (!session.Succeeded)
            {
                await JsHelper.ToastError(JS, session.ErrorMessage ?? LocalizationHelper.Localize(this, "RestoreStartFailed"), timeout: 5000);
            }
            else if (session.IsDraft)
            {
                await JsHelper.ToastWarning(JS, LocalizationHelper.Localize(this, "RestoreStillDraft"), timeout: 5000);
            }
            else
            {
                await JsHelper.ToastSuccess(JS, LocalizationHelper.LocalizeFormat(this, "RestoreStarted", session.TotalArtifacts),
                    timeout: 5000);
            }
            // Both the search and the unit selection are reset, so the same restore cannot be
            // started twice by accident.
            _search = null;
            _selectedUnitIds = Array.Empty<string>();
            await ShowStartedSession(session);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isStarting = false;
        }
    }

    private Task<M365BackupRestorePointUi[]> LoadRestorePoints()
    {
        return Task.FromResult(_search?.RestorePoints.ToArray() ?? Array.Empty<M365BackupRestorePointUi>());
    }

    /// <summary>Human-friendly label for a unit: its name with the mailbox address or site URL, followed by the unit id.</summary>
    private string UnitLabel(M365BackupProtectionUnitUi unit)
    {
        // Prefers the display name and falls back to the label. The address is added only when it
        // is present and differs from the name.
        var name = !string.IsNullOrEmpty(unit.DisplayName) ? unit.DisplayName : unit.Label;
        var display = !string.IsNullOrEmpty(unit.Address) && unit.Address != name
            ? $"{name} — {unit.Address}" : name;
        // When nothing better than the id exists, the id is used alone. For example, name "N",
        // address "A" and id "u1" give "N — A (u1)", while a display equal to "u1" gives "u1".
        if (string.IsNullOrEmpty(display) || display == unit.Id) return unit.Id ?? string.Empty;
        return !string.IsNullOrEmpty(unit.Id) ? $"{display} ({unit.Id})" : display;
    }

    /// <summary>Resolves a listed restore point's unit id to its mailbox/site label.</summary>
    private string UnitLabelById(string? unitId)
    {
        // Only units of the current policy can be resolved; any other id, or null, falls back to
        // the raw id or an empty string.
        var unit = _units?.Units.FirstOrDefault(u => u.Id == unitId);
        return unit is null ? unitId ?? string.Empty : UnitLabel(unit);
    }

    /// <summary>The restore sessions of the organization.</summary>
    private async Task<M365BackupRestoreSessionUi[]> LoadSessions()
    {
        if (!_orgItemId.HasValue) return Array.Empty<M365BackupRestoreSessionUi>();

        M365BackupRestoreSessionUi[] sessions;
        try
        {
            var result = await BackupProxy.GetM365BackupRestoreSessions(_orgItemId.Value);
            // A failed result keeps any sessions it carries but sets the error that
            // SessionsEmptyTemplate shows.
            _sessionsError = result.Succeeded ? null : result.ErrorMessage;
            sessions = result.Sessions.ToArray();
        }
        catch (Exception ex)
        {
            _sessionsError = ex.Message;
            sessions = Array.Empty<M365BackupRestoreSessionUi>();
        }

        // Keep the restore just started on top while the service has not listed it yet.
        if (_startedSession is not null)
        {
            // Once the service lists the started session, the local copy is dropped. Until then it
            // is put in front, so for service sessions [X, Y] and a new Z the table shows [Z, X,
            // Y].
            if (sessions.Any(s => string.Equals(s.SessionId, _startedSession.SessionId, StringComparison.OrdinalIgnoreCase)))
            {
                _startedSession = null;
            }
            else
            {
                sessions = sessions.Prepend(_startedSession).ToArray();
            }
        }

        // Each load decides whether polling continues, based on the rows about to be shown,
        // including the prepended session.
        UpdatePolling(sessions);
        return sessions;
    }

    /// <summary>True while a restore session is still running in the service.</summary>
    private static bool IsRunning(M365BackupRestoreSessionUi s)
    {
        // The status is lower-cased first, so "Active" also counts; a null status counts as not
        // running.
        var status = (s.Status ?? string.Empty).ToLowerInvariant();
        return status is "activating" or "active";
    }

    /// <summary>Polls the sessions table while any restore is running, stops once all have finished.</summary>
    private void UpdatePolling(M365BackupRestoreSessionUi[] sessions)
    {
        // With no running session the loop is cancelled, and its WaitForNextTickAsync then throws
        // OperationCanceledException, which ends PollAsync.
        if (!sessions.Any(IsRunning))
        {
            _pollCts?.Cancel();
            _pollCts = null;
            return;
        }
        // A loop already running is kept rather than started a second time.
        if (_pollCts is not null) return;

        _pollCts = new CancellationTokenSource();
        // The loop is not awaited, so LoadSessions returns at once while polling goes on in the
        // background.
        _ = PollAsync(_pollCts.Token);
    }

    private async Task PollAsync(CancellationToken token)
    {
        // The first refresh happens one interval after start, not right away.
        using var timer = new PeriodicTimer(PollInterval);
        try
        {
            while (await timer.WaitForNextTickAsync(token))
            {
                // InvokeAsync runs the refresh on the component's synchronization context, which
                // the timer continuation is not guaranteed to be on.
                await InvokeAsync(async () => await RefreshSessions());
            }
        }
        catch (OperationCanceledException)
        {
            // Stopped: page disposed or no restore left running.
        }
    }

    /// <summary>Reloads the visible sessions and the expanded one's items now.</summary>
    private async Task RefreshSessions()
    {
        // Stops overlapping refreshes, for example a poll tick arriving while ShowStartedSession
        // is still refreshing. A refresh requested during another one is skipped, not queued.
        if (_isRefreshing) return;
        _isRefreshing = true;
        try
        {
            // With no table rendered yet, this falls back to a completed task.
            await (_sessionsTable?.Reload() ?? Task.CompletedTask);
            if (_expandedSession is not null)
            {
                // The open detail row is fetched again as well, so its item list keeps pace with
                // the session list.
                await LoadSessionDetail(_expandedSession);
            }
        }
        finally
        {
            _isRefreshing = false;
        }
    }

    public void Dispose()
    {
        // Cancels the poll loop so its timer does not keep refreshing after the page has left.
        _pollCts?.Cancel();
        _pollCts = null;
    }

    private string? ExpandedSessionId => _expandedSession?.SessionId;

    private async Task ToggleDetails(M365BackupRestoreSessionUi session)
    {
        if (_sessionsTable is null || string.IsNullOrEmpty(session.SessionId)) return;

        // Computed before the row is toggled: clicking the open row collapses it, and clicking
        // another row makes that row the one tracked as expanded.
        var expand = !string.Equals(session.SessionId, ExpandedSessionId, StringComparison.OrdinalIgnoreCase);
        _sessionsTable.ToggleDetailsRow(session);
        _expandedSession = expand ? session : null;
        if (expand)
        {
            await LoadSessionDetail(session);
        }
    }

    private async Task LoadSessionDetail(M365BackupRestoreSessionUi session)
    {
        if (!_orgItemId.HasValue || string.IsNullOrEmpty(session.SessionId)) return;
        try
        {
            // The detail call needs the session's workload, with null sent as an empty string. A
            // newer fetch replaces the stored entry.
            _sessionDetails[session.SessionId] = await BackupProxy.GetM365BackupRestoreSession(_orgItemId.Value,
                session.Workload ?? string.Empty, session.SessionId);
            _detailsVersion++;
        }
        catch (Exception ex)
        {
            // A failed fetch keeps any older entry and only shows a toast.
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task ShowStartedSession(M365BackupRestoreSessionUi session)
    {
        // Only a successful start that has an id is tracked and stored. Other results lead only to
        // a refresh of the table.
        var started = session.Succeeded && !string.IsNullOrEmpty(session.SessionId);
        if (started)
        {
            _startedSession = session;
            // Storing the returned session gives its detail row content right away, before any
            // fetch from the service.
            _sessionDetails[session.SessionId!] = session;
        }

        // The refresh both lists the new session, through LoadSessions' prepend, and can start
        // polling.
        await RefreshSessions();

        // The triggering user wants to see what runs.
        if (started && !string.Equals(ExpandedSessionId, session.SessionId, StringComparison.OrdinalIgnoreCase))
        {
            await ToggleDetails(session);
        }
    }

    private static string FormatDate(DateTime? value)
        => value.HasValue ? value.Value.ToLocalTime().ToString("g") : string.Empty;

    /// <summary>
    /// Returns a template only while a sessions error is stored; otherwise it returns null.
    /// </summary>
    private RenderFragment? SessionsEmptyTemplate => _sessionsError is null ? null : (RenderFragment)(builder =>
    {
        // The sequence numbers are constants, which Blazor's render tree diffing relies on to
        // match the elements between renders.
        builder.OpenComponent<Alert>(0);
        builder.AddComponentParameter(1, "Style", AlertStyle.Warning);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "mbr-alert-title");
            content.AddContent(5, LocalizationHelper.Localize(this, "SessionsUnreadableTitle"));
            content.CloseElement();
            content.OpenElement(6, "p");
            content.AddContent(7, _sessionsError);
            content.CloseElement();
        }));
        builder.CloseComponent();
    });
}
