using System.Linq.Expressions;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Client.ApiProxies;
using TalleRex.Core.WebDavPortal.Client.Events;
using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Create;
using TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.ConnectWise;
using BlazorComponentBus.Subscribing;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets;

/// <summary>
/// The customer portal Tickets surface: shown only when ticketing is enabled, a five-bucket stat row plus an
/// upcoming-schedule card, a paged ticket list, a debounced search, and the slide-over detail / create panels.
/// The active bucket is a <c>status</c> key sent with the page request and combines with the search box.
/// </summary>
public partial class TicketsSection : ComponentBase, IDisposable
{
    private const int PageSize = 25;

    /// <summary>The synthetic "every open ticket" bucket, not one status.</summary>
    private const string AllBucket = "all";

    /// <summary>The open stages a short all-bucket page is counted into.</summary>
    private static readonly (string key, TicketStatusUi status)[] StageBuckets =
    [
        ("new", TicketStatusUi.New), ("inprogress", TicketStatusUi.InProgress),
        ("scheduled", TicketStatusUi.Scheduled), ("waiting", TicketStatusUi.Waiting)
    ];

    /// <summary>The server's per-status counts as returned with the last load.</summary>
    private readonly record struct ServerCounts(int New, int InProgress, int Scheduled, int Waiting, int Closed, int Critical)
    {
        /// <summary>
        /// Captured before any correction is written into _counts, so comparisons always use raw
        /// server values.
        /// </summary>
        public static ServerCounts From(TicketCountsUi c) => new(c.New, c.InProgress, c.Scheduled, c.Waiting, c.Closed, c.Critical);

        /// <summary>The server count a filter bucket displays.</summary>
        public int Of(string key) => key switch
        {
            AllBucket => New + InProgress + Scheduled + Waiting,
            "new" => New,
            "critical" => Critical,
            "scheduled" => Scheduled,
            "waiting" => Waiting,
            "closed" => Closed,
            _ => InProgress,
        };
    }

    private bool _loading = true;
    private bool? _enabled;
    private bool _busy;
    private PagedTicketsUi _page = new();
    private TicketCountsUi _counts = new();
    private UpcomingScheduleUi[] _upcoming = [];
    private string _activeFilter = AllBucket;
    private string _search = "";
    private CancellationTokenSource? _reloadCts;
    private readonly SemaphoreSlim _reloadSemaphore = new(1, 1);
    private readonly DebounceDispatcher _searchDebounce = new();

    // Per-bucket displayed counts paired with the server count they were measured against; they belong to
    // the search value in _correctionsSearch only.
    private readonly Dictionary<string, (int Shown, int Server)> _countCorrections = new();
    private string _correctionsSearch = "";
    private TalleRex.Core.WebDavPortal.Dto.ConnectWise.TicketUi? _openTicket;
    private int _openingTicketId;
    private bool _isCreating;

    /// <summary>
    /// The cancellable request surface, or <c>null</c> when the injected tickets controller does not
    /// support cancellation.
    /// </summary>
    private ICancellableProxy<IConnectWiseTicketsController>? CancellableTickets =>
        Tickets as ICancellableProxy<IConnectWiseTicketsController>;

    /// <summary>True when the active bucket's page has more tickets to fetch.</summary>
    private bool HasNextPage => _page.Page * _page.PageSize < _page.Total;

    /// <summary>The resource-style range label — <c>"1-25 of 134"</c>; empty when there are no tickets.</summary>
    private string RangeLabel => _page.Total == 0
        ? string.Empty
        : $"{((_page.Page - 1) * _page.PageSize) + 1:N0}-{Math.Min(_page.Page * _page.PageSize, _page.Total):N0} of {_page.Total:N0}";

    protected override async Task OnInitializedAsync()
    {
        // Subscribed independently of the toggle gate, so a "New Ticket" request is not missed while the
        // toggle is being read.
        Bus.Subscribe<NewTicketRequestedEvent>(OnNewTicketRequested);
        try
        {
            var enabled = await Tickets.GetTicketsEnabled();
            _enabled = enabled;
            // Published on both outcomes so other surfaces can hide or show ticket entry points.
            await Bus.Publish(new TicketsFeatureChangedEvent { Enabled = enabled });
            if (!enabled)
            {
                return;
            }

            // A ?newTicket=1 deep link opens the create panel once and is stripped from the address.
            if (System.Web.HttpUtility.ParseQueryString(new Uri(Navigation.Uri).Query)["newTicket"] == "1")
            {
                _isCreating = true;
                // Replacing the history entry means going back does not reopen the create drawer.
                Navigation.NavigateTo("/", forceLoad: false, replace: true);
            }

            // Runs while _loading is still true; the finally block reveals the section only after
            // the first load or an error.
            await ReloadAsync(1);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Reset on every path, so a failed toggle read leaves _enabled null and nothing is
            // rendered.
            _loading = false;
        }
    }

    /// <summary>
    /// Fetches one page of the current bucket; a newer load cancels the previous one. The page, the stat counts
    /// and the upcoming schedule go out as three <c>Task.WhenAll</c> branches sharing one cancellation source.
    /// </summary>
    private async Task ReloadAsync(int page)
    {
        // Cancelling before waiting on the semaphore lets a queued load cut short the one in
        // flight, so the lock is released sooner instead of after a full superseded fetch.
        _reloadCts?.Cancel();
        // Loads run one at a time, so a superseded load cannot reconcile its counts after a newer one.
        await _reloadSemaphore.WaitAsync();
        var tickets = CancellableTickets;
        // No token source exists when the controller is not cancellable; the token!.Value reads
        // below run only on the branch where tickets is non-null.
        var cts = tickets != null ? new CancellationTokenSource() : null;
        _reloadCts = cts;
        _busy = true;
        StateHasChanged();

        try
        {
            var token = cts?.Token;
            var filter = _activeFilter;
            var search = _search;
            var pageTask = tickets != null
                ? tickets.Cancellable(c => c.GetTicketsPage(filter, search, page, PageSize), token!.Value)
                : Tickets.GetTicketsPage(filter, search, page, PageSize);
            var countsTask = tickets != null
                ? tickets.Cancellable(c => c.GetTicketCounts(search), token!.Value)
                : Tickets.GetTicketCounts(search);
            var upcomingTask = tickets != null
                ? tickets.Cancellable(c => c.GetUpcomingSchedule(), token!.Value)
                : Tickets.GetUpcomingSchedule();

            // Awaited together so the page, counts and schedule are applied as one set; if any
            // branch faults, none of the fields are replaced.
            await Task.WhenAll(pageTask, countsTask, upcomingTask);

            _page = await pageTask;
            _counts = await countsTask;
            _upcoming = await upcomingTask;
            // Must run after _page and _counts are both set, since it rewrites both from each
            // other.
            if (filter == _activeFilter && string.Equals(search, _search, StringComparison.Ordinal))
            {
                ReconcileActiveBucketCount();
            }
            // Drawer reloads (ReloadAsync(_page.Page)) take this same path, so both surfaces keep the
            // header count in sync.
            await Bus.Publish(new TicketCountsChangedEvent { Open = _counts.Open, Critical = _counts.Critical });
        }
        catch (OperationCanceledException) { /* superseded by a newer filter / search / page action */ }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _busy = false;
            StateHasChanged();

            // Dispose only once the last awaiting branches have observed the cancellation.
            cts?.Dispose();
            // A newer load may already have stored its own source here; clearing only our own
            // keeps its cancel handle reachable.
            if (ReferenceEquals(_reloadCts, cts))
            {
                _reloadCts = null;
            }

            // Released last, after _busy is reset and the source disposed, so the next queued load
            // starts from a settled state.
            _reloadSemaphore.Release();
        }
    }

    /// <summary>
    /// Keeps the active bucket's displayed count consistent with the page loaded for it: a first page shorter
    /// than the page size holds the whole bucket, so its length replaces the total and is kept as a correction
    /// while the server count it was measured against stays the same; a full first page drops the correction.
    /// </summary>
    private void ReconcileActiveBucketCount()
    {
        var counts = ServerCounts.From(_counts);

        // Corrections hold for one search value only; a search change discards them all.
        if (!string.Equals(_correctionsSearch, _search, StringComparison.Ordinal))
        {
            _countCorrections.Clear();
            _correctionsSearch = _search;
        }

        if (_page.Page == 1)
        {
            if (_page.Items.Length < _page.PageSize)
            {
                // The short page is taken as the whole bucket, so the total is rewritten from the
                // row count; this also hides the pager for this bucket.
                _page.Total = _page.Items.Length;
                // The server count is stored next to the shown count so a later load can tell
                // whether the server has moved since.
                _countCorrections[_activeFilter] = (_page.Items.Length, counts.Of(_activeFilter));
                if (_activeFilter == AllBucket)
                {
                    // A short all-bucket page holds every open ticket, so each stage's count is its row count.
                    foreach (var (key, status) in StageBuckets)
                    {
                        // Only the four open stages are counted from the rows; closed and critical
                        // keep their server values.
                        var shown = _page.Items.Count(i => i.Status == status);
                        _countCorrections[key] = (shown, counts.Of(key));
                    }
                }
            }
            else
            {
                // Full page: the server count stands.
                _countCorrections.Remove(_activeFilter);
            }
        }

        // Apply a correction only while the server count has not moved from the value it was measured
        // against; a moved server value drops it instead.
        foreach (var key in _countCorrections.Keys.ToArray())
        {
            var (shown, forServer) = _countCorrections[key];
            // Example: a correction of (3, 5) is applied while the server still reports 5; a
            // reported 6 drops it and 6 is shown.
            if (counts.Of(key) == forServer)
            {
                SetBucketCount(key, shown);
            }
            else
            {
                _countCorrections.Remove(key);
            }
        }

        // The all-bucket headline is the sum of the four open stages unless it carries its own correction.
        _counts.Open = _counts.New + _counts.InProgress + _counts.Scheduled + _counts.Waiting;
        if (_countCorrections.TryGetValue(AllBucket, out var all))
        {
            _counts.Open = all.Shown;
        }
    }

    /// <summary>Writes a bucket's displayed count into whichever <see cref="TicketCountsUi"/> field the key names.</summary>
    private void SetBucketCount(string key, int value)
    {
        switch (key)
        {
            case AllBucket: _counts.Open = value; break;
            case "new": _counts.New = value; break;
            case "critical": _counts.Critical = value; break;
            case "scheduled": _counts.Scheduled = value; break;
            case "waiting": _counts.Waiting = value; break;
            case "closed": _counts.Closed = value; break;
            // Mirrors ServerCounts.Of: an unknown key lands on InProgress.
            default: _counts.InProgress = value; break;
        }
    }

    /// <summary>The stat cards' handler; clicking the active bucket again is a no-op.</summary>
    private Task SelectFilterAsync(string key)
    {
        if (_activeFilter == key)
        {
            return Task.CompletedTask;
        }

        // The filter changes before the reload so the request and the reconciliation both use the
        // new bucket.
        _activeFilter = key;
        return ReloadAsync(1);
    }

    /// <summary>Previous / next — out-of-range page numbers and clicks while a load is in flight are ignored.</summary>
    private Task GoToPageAsync(int page) => page >= 1 && !_busy
        ? ReloadAsync(page)
        : Task.CompletedTask;

    /// <summary>The search box: the first page is reloaded once typing pauses.</summary>
    private void OnSearchInput(ChangeEventArgs e)
    {
        _search = e.Value?.ToString() ?? "";
        // Only the last input within 350 ms triggers a reload; InvokeAsync returns the reload to
        // the renderer's context.
        _searchDebounce.Debounce(350, () => InvokeAsync(() => ReloadAsync(1)));
    }

    /// <summary>The toolbar's "New Ticket" action -- opens the create drawer.</summary>
    private void OnNewTicketRequested(MessageArgs _)
    {
        _isCreating = true;
        // The bus may call this outside the render context, so the re-render is marshalled through
        // InvokeAsync.
        InvokeAsync(StateHasChanged);
    }

    private async Task OpenTicketAsync(int id)
    {
        _openingTicketId = id;
        try
        {
            var ticket = await Tickets.GetTicket(id);
            // A later click may have asked for another ticket while this one was loading.
            if (id == _openingTicketId) _openTicket = ticket;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
    private void CloseTicket() => _openTicket = null;
    private void CloseCreate() => _isCreating = false;

    /// <summary>A drawer reply/note saved a new ticket revision — refresh the drawer copy and re-sort the list behind it.</summary>
    private async void OnTicketChanged(TicketUi updated)
    {
        _openTicket = updated;
        // Reloads the page in view so the list stays in place while the edited ticket moves in
        // sort order.
        await ReloadAsync(_page.Page);
    }

    /// <summary>A new ticket was filed — it opens in the drawer and the first page is reloaded.</summary>
    private async void OnTicketCreated(TicketUi created)
    {
        _isCreating = false;
        _openTicket = created;
        // Page 1 is reloaded so the new ticket can show at the top.
        await ReloadAsync(1);
    }

    public void Dispose() => Bus.UnSubscribe<NewTicketRequestedEvent>(OnNewTicketRequested);
}
