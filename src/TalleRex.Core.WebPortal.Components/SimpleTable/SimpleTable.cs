/*
 * Renders a generic, pageable, sortable and searchable data table as a Blazor component, taking
 * rows from a full client-side array (Data), which it filters, searches, sorts and slices itself,
 * or from a server-side page delegate (PagedData or PagedDataCancellable). Child column components
 * register through AddColumn while the table cascades itself to them, and after-render passes
 * re-render until the column set and its visibility indexes settle. Every load goes through
 * Refresh, which runs one load at a time per instance behind a semaphore and cancels a superseded
 * cancellable paged request. New rows are staged in _pendingData and promoted to _data in
 * OnAfterRender. A script module obtained on first render reports responsive column collapse and
 * layout readiness back through the JS-invokable methods.
 */
using AngleSharp.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.SimpleTable
{
    /// <summary>
    /// Cascading the type parameter lets child components placed inside this table, such as its
    /// columns, take TItem from the table instead of declaring it. The component owns the paging,
    /// search, sort, selection and responsive-collapse state and rebuilds the whole table markup in
    /// BuildRenderTree.
    /// </summary>
    [CascadingTypeParameter(nameof(TItem))]
    public class SimpleTable<TItem> : ComponentBase, ISimpleTable, IDisposable, IAsyncDisposable
    {

        #region Injects

        /// <summary>
        /// Supplies the table's own UI texts; the empty-state row falls back to its "Empty" entry
        /// when EmptyTableText is null.
        /// </summary>
        [Inject]
        protected IStringLocalizer<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TItem>> Loc { get; set; } = null!;

        [Inject]
        protected IStringLocalizer<TItem> LocData { get; set; } = null!;

        /// <summary>
        /// Consulted by LoadPageSize only when neither DefaultPageSize nor the cascading default
        /// page size is given.
        /// </summary>
        [Inject]
        protected IPageSizeProvider PageSizeProvider { get; set; } = null!;

        [Inject]
        protected IErrorHandler ErrorHandler { get; set; } = null!;

        /// <summary>
        /// Script interop used to show the loading spinner and to create the table's script
        /// component on first render; DisposeAsync disposes it.
        /// </summary>
        [Inject]
        protected IInnerJS<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TItem>> JS { get; set; } = null!;

        [Inject]
        protected CommonJS CommonJs { get; set; } = null!;
        #endregion

        #region Properties

        [Parameter]
        public RenderFragment? ActionsBar { get; set; }

        /// <summary>
        /// Raised after the OnSelectedChanged callback each time the selection is published, so
        /// code holding a direct reference can react without a parameter binding.
        /// </summary>
        public event EventHandler? OnSelectedChangedEvent;

        /// <summary>
        /// Currently selected rows
        /// </summary>
        public IReadOnlyList<TItem> Selected => _selected;

        /// <summary>
        /// Header content. Usually start with the SimpleTHead control
        /// </summary>
        [Parameter]
        public RenderFragment? HeaderContent { get; set; }

        /// <summary>
        /// Passed to the ToolBar as its FilterBar, so it appears only when the toolbar itself
        /// renders.
        /// </summary>
        [Parameter]
        public RenderFragment? FilterBar { get; set; }

        /// <summary>
        /// Columns content. Define columns using SimpleColumn controls
        /// </summary>
        [Parameter]
        public RenderFragment? Columns { get; set; }

        /// <summary>
        /// Table footer content
        /// </summary>
        [Parameter]
        public RenderFragment? Footer { get; set; }

        /// <summary>
        /// Table details using enable details column. Row data passed as context
        /// </summary>
        [Parameter]
        public RenderFragment<TItem>? Details { get; set; }
        /// <summary>
        /// Forwarded to OptionalPanel as ShowPanel together with Title and IconClass.
        /// </summary>
        [Parameter]
        public bool ShowInPanel { get; set; } = true;

        /// <summary>
        /// Inidicates show table header
        /// </summary>
        [Parameter]
        public bool ShowHeader { get; set; } = true;
        /// <summary>
        /// Chooses between the table-bordered and table-borderless classes on the table element.
        /// </summary>
        [Parameter]
        public bool ShowBorders { get; set; } = true;
        /// <summary>
        /// Table title
        /// </summary>
        [Parameter]
        public string Title { get; set; } = "";

        /// <summary>
        /// Icon class if panel shows
        /// </summary>
        [Parameter]
        public string IconClass { get; set; } = "";

        /// <summary>
        /// Top places ActionsBar inside the toolbar row above the table, Bottom places it below the
        /// table; any other value renders no actions bar.
        /// </summary>
        [Parameter]
        public ActionBarPosition ActionBarPosition { get; set; }

        /// <summary>
        /// Together with search columns and column visibility this decides whether the ToolBar
        /// renders at all.
        /// </summary>
        [Parameter]
        public bool ShowPageSize { get; set; } = true;

        [Parameter]
        public bool ShowColumnVisibility { get; set; } = true;

        /// <summary>
        /// When false, LoadPageSize sets the page size to int.MaxValue, so a client-side table
        /// shows every row on one page and the Pager is not rendered.
        /// </summary>
        [Parameter]
        public bool ShowPager { get; set; } = true;

        /// <summary>
        /// Highest-priority page size; it wins over the cascading default and over the page size
        /// provider.
        /// </summary>
        [Parameter]
        public SimpleTablePageSize? DefaultPageSize { get; set; }

        [CascadingParameter(Name = "SimpleTableDefaultPageSize")]
        public SimpleTablePageSize? CascadingDefaultPageSize { get; set; }

        /// <summary>
        /// Sort expression as a property name, optionally followed by " DESC", e.g. "Name DESC".
        /// When null, SetDefaultSorting fills it from DefaultOrderByAsc or DefaultOrderByDesc.
        /// </summary>
        [Parameter]
        public string DefaultOrderBy { get; set; } = null!;

        [Parameter]
        public Expression<Func<TItem, object>>? DefaultOrderByAsc { get; set; }

        /// <summary>
        /// Shows the leading details column with the plus/minus toggle; Details must also be set
        /// for the column to appear.
        /// </summary>
        [Parameter]
        public bool DetailsColumnVisible { get; set; }

        [Parameter]
        public Expression<Func<TItem, object>>? DefaultOrderByDesc { get; set; }

        [Parameter]
        public string ActionsBarClass { get; set; } = "";

        /// <summary>
        /// Full client-side data source, called once and cached in _allData until Reload or Reset
        /// clears the cache. When PagedData or PagedDataCancellable is also set, paging takes
        /// precedence and this delegate is not used for loading.
        /// </summary>
        [Parameter]
        public Func<Task<TItem[]>>? Data { get; set; }

        /// <summary>
        /// Client-side pre-filter applied to every cached item before the search text and sorting;
        /// it plays no part in paged loading.
        /// </summary>
        [Parameter]
        public Func<TItem, bool>? DataFilter { get; set; }

        /// <summary>Server-side paged data. Preferred over a full list for large datasets.</summary>
        [Parameter]
        public Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<TItem>>>? PagedData { get; set; }

        /// <summary>Server-side paged data that supports cancellation of superseded requests.</summary>
        [Parameter]
        public Func<SimpleTablePagedFilter, CancellationToken, Task<SimpleTablePagedData<TItem>>>? PagedDataCancellable { get; set; }

        /// <summary>
        /// Composite format applied to the search text for paged requests only; with the default,
        /// "abc" is sent as "%abc%" and a null search text as "%%".
        /// </summary>
        [Parameter]
        public string FilterValueFormat { get; set; } = @"%{0}%";

        /// <summary>
        /// Adds a checkbox column ahead of the data columns plus a select-all checkbox in the
        /// header.
        /// </summary>
        [Parameter]
        public bool Selectable { get; set; }

        /// <summary>
        /// Allow select only some rows (apply to all select methods)
        /// </summary>
        [Parameter]
        public Func<TItem, bool>? SelectableItem { get; set; }

        /// <summary>
        /// Receives a snapshot array of the selection each time it is published, including when a
        /// refresh clears the selection.
        /// </summary>
        [Parameter]
        public EventCallback<TItem[]> OnSelectedChanged { get; set; }

        /// <summary>
        /// Raised after the table has completed a data refresh.
        /// </summary>
        [Parameter]
        public EventCallback OnRefreshed { get; set; }

        /// <summary>
        /// Raised once after the table has finished its first browser layout pass.
        /// </summary>
        [Parameter]
        public EventCallback OnLayoutReady { get; set; }

        /// <summary>
        /// Stable identity key (e.g. x => x.Id). When set, selection is preserved across
        /// refreshes, reloads, and data replacement.
        /// </summary>
        [Parameter]
        public Func<TItem, object?>? SelectionKey { get; set; }

        /// <summary>
        /// Async actions available for each row
        /// </summary>
        [Parameter]
        public Dictionary<string, Func<TItem, Task>>? RowActionsAsync { get; set; }

        /// <summary>
        /// Actions available for each row
        /// </summary>
        [Parameter]
        public Dictionary<string, Action<TItem>>? RowActions { get; set; }

        /// <summary>
        /// Rows func delegate of Async task returning rows
        /// </summary>
        [Parameter]
        public List<IAsyncRowFunc<TItem>>? AsyncRows { get; set; }

        /// <summary>
        /// func delegate of class for table row
        /// </summary>
        [Parameter]
        public Func<TItem, string>? RowClass { get; set; }

        /// <summary>
        /// Enable auto refresh data when printed from database for online status
        /// </summary>
        [Parameter]
        public TimeSpan? AutoRefreshInterval { get; set; }

        /// <summary>
        /// Optional text for table empty rows
        /// </summary>
        [Parameter]
        public string? EmptyTableText { get; set; }

        /// <summary>
        /// Optional content shown inside table empty-state row. Overrides <see cref="EmptyTableText"/> when set.
        /// </summary>
        [Parameter]
        public RenderFragment? EmptyTemplate { get; set; }

        /// <summary>
        /// Row attributes delegate
        /// </summary>
        [Parameter]
        public Action<RowRenderEventArgs<TItem>>? RowRender { get; set; }

        /// <summary>
        /// Indicates server-side paging
        /// </summary>
        bool IsPaged => PagedData != null || PagedDataCancellable != null;
        /// <summary>
        /// With Selectable set and no Details, the checkbox cell also becomes the responsive
        /// control gutter and gets the dtr-control-gutter class; it also keeps HasControlGutter
        /// true for selectable tables.
        /// </summary>
        [Parameter]
        public bool SeparateResponsiveControl { get; set; } = false;

        /// <summary>
        /// Forwarded to initSimpleTable and required before onRendered is sent to the script
        /// component after each render.
        /// </summary>
        [Parameter]
        public bool Collapsable { get; set; } = true;

        /// <summary>
        /// Width in mouse OffsetX units of the left strip of a row that toggles its expanded child
        /// row when a control gutter is present; NoGutterExpandAreaWidth is used otherwise.
        /// </summary>
        [Parameter]
        public int ExpandAreaWidth { get; set; } = 44;

        /// <summary>
        /// When true, shows a spinner in the empty table body while data is loading (even when
        /// <see cref="Data"/> returns rows later). When false (default), keeps the previous body visible
        /// until the new load completes—useful for background auto-refresh.
        /// </summary>
        [Parameter]
        public bool AlwaysShowSpinnerForLoadingData { get; set; }

        /// <summary>
        /// Forwarded to the ToolBar as AutoFocusSearch.
        /// </summary>
        [Parameter]
        public bool AutoFocusSearch { get; set; } = true;

        #endregion

        #region Data

        #region Fields

        /// <summary>
        /// Captured from the rendered table element and handed to initSimpleTable on first render.
        /// </summary>
        private ElementReference? _table;

        /// <summary>
        /// Script-side table object created on first render; it receives onRendered and
        /// measureAndNotifyLayoutReady and is destroyed in DisposeAsync.
        /// </summary>
        private IJSObjectReference? _jsComponent;
        /// <summary>
        /// Set once the layout measurement has been requested from script, so it is asked for at
        /// most once per instance.
        /// </summary>
        private bool _layoutReadyRequested;
        /// <summary>
        /// Set when NotifyLayoutReady has fired OnLayoutReady, so the callback runs at most once
        /// even if script reports readiness again.
        /// </summary>
        private bool _layoutReadyNotified;

        /// <summary>
        /// Created lazily through DotNetObjRef and passed to script, letting script call the
        /// JS-invokable methods; Dispose releases it.
        /// </summary>
        private DotNetObjectReference<SimpleTable<TItem>>? _dotNetObjRef;

        /// <summary>
        /// Reference the ToolBar
        /// </summary>
        private ToolBar? _toolBar;

        /// <summary>
        /// Columns definitions
        /// </summary>
        private List<SimpleColumn<TItem>> _columns = new();

        /// <summary>
        /// Rows definitions
        /// </summary>
        private List<SimpleRow<TItem>> _rows = new();

        /// <summary>
        /// Order by property or complete expression if propery is null
        /// </summary>
        private string _orderBy = null!;

        /// <summary>
        /// Number of rows per page; LoadPageSize overwrites this default before the first load, and
        /// OnPageSizeChanged changes it later.
        /// </summary>
        private int _pageSize = 10;

        /// <summary>
        /// Total records count
        /// </summary>
        private int _recordsCount;

        /// <summary>
        /// Current page index
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// Filter column name
        /// </summary>
        private string? _filterColumn;

        /// <summary>
        /// Fitler value as text
        /// </summary>
        private string? _filterValue;

        /// <summary>
        /// Search value represented by the current paging state.
        /// Lets the page skip a redundant refresh when only page size changes after a search already moved to first page.
        /// </summary>
        private string? _appliedFilterValue;

        /// <summary>
        /// Page index restored when clearing a search applied at a non-first page.
        /// </summary>
        private int? _pageIndexBeforeSearch;

        /// <summary>
        /// Starts true so the first render, before any data exists, shows the spinner row instead
        /// of the empty text.
        /// </summary>
        private bool _isLoading = true;

        /// <summary>
        /// Rows rendered in the body for the current page. Null means no page is published yet,
        /// which is what lets the status row show a spinner during loading.
        /// </summary>
        private TItem[]? _data;
        /// <summary>
        /// A freshly loaded page waiting to be published. While it is set the body renders no rows,
        /// and OnAfterRender moves it into _data and renders again.
        /// </summary>
        private TItem[]? _pendingData;

        /// <summary>
        /// used when internal data change is needed
        /// </summary>
        private TItem[]? _allData;

        /// <summary>
        /// Cached searchable columns property names
        /// </summary>
        private Dictionary<string, string>? _searchableColumns;

        /// <summary>
        /// Cached columns definitions by column property name
        /// </summary>
        private Dictionary<string, SimpleColumn<TItem>>? _columnsDic;

        /// <summary>
        /// Column count seen at the end of the previous render; a difference means columns were
        /// added or removed meanwhile and another render pass is needed.
        /// </summary>
        private int _renderedColumnsCount = 0;

        /// <summary>
        /// All records selected
        /// </summary>
        private bool _allChecked = false;

        /// <summary>
        /// Hidden table columns indexes
        /// </summary>
        private int[] _hiddenColumns = Array.Empty<int>();

        /// <summary>
        /// Collapsed columns if table is resposive collapsed
        /// </summary>
        private int[] _collapsedColumns = Array.Empty<int>();

        /// <summary>
        /// Snapshot of the column indexes whose Visible flag was false at the last check, kept so
        /// UpdateColumnVisibleIndexes applies only changes in that flag and leaves the user's own
        /// hidden-column choices alone.
        /// </summary>
        private int[] _renderdInvisibleCollumnsIndexes = Array.Empty<int>();

        /// <summary>
        /// Selected items compared by TItem equality; without SelectionKey it is cleared on every
        /// refresh.
        /// </summary>
        private List<TItem> _selected = new();
        /// <summary>
        /// Rows whose responsive child row is open; it is only read while the table is collapsed
        /// and is cleared on refresh and when no column stays collapsed.
        /// </summary>
        private List<TItem> _expandedRows = new();
        /// <summary>
        /// Delays the search-driven refresh until the user pauses typing.
        /// </summary>
        private DebounceDispatcher _searchDebounceDispatcher = new();
        private bool _isDisposed = false;
        /// <summary>
        /// The single row whose Details content is shown; default means none, so opening another
        /// row closes the previous one.
        /// </summary>
        private TItem? _detailsRow = default;

        /// <summary>
        /// Drives the auto-refresh loop; disposing it ends the loop because WaitForNextTickAsync
        /// then returns false.
        /// </summary>
        private PeriodicTimer? _autoRefreshTimer;

        /// <summary>
        /// Cancels a superseded paged refresh.
        /// </summary>
        private CancellationTokenSource? _refreshCancelTokenSource;

        /// <summary>
        /// One permit, shared by Refresh and ReplaceData, so data loads and replacements of this
        /// table never run concurrently.
        /// </summary>
        private readonly SemaphoreSlim _refreshSemaphore = new(1, 1);

        #endregion

        /// <summary>
        /// Toggles by TItem.Equals: clicking the open row closes it, clicking any other row moves
        /// the single details slot to it, then re-renders.
        /// </summary>
        public void ToggleDetailsRow(TItem row)
        {
            if (row.Equals(_detailsRow))
            {
                _detailsRow = default;
            }
            else
            {
                _detailsRow = row;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Expand-area width used when no control gutter is present, so only a narrow left strip of
        /// the cell counts as the expand control.
        /// </summary>
        const int NoGutterExpandAreaWidth = 16;

        /// <summary>
        /// In a collapsed table a click in the left expand strip is left to bubble to the row's own
        /// click handler, which opens the responsive child row, instead of also toggling details.
        /// </summary>
        private void ToggleDetailsRow(MouseEventArgs e, TItem row)
        {
            // Icon-only expand cell: the full TD is the icon gutter; rows without Details should not toggle there.
            if (IsCollapsed && IsExpandArea(e))
            {
                return;
            }

            ToggleDetailsRow(row);
        }

        /// <summary>
        /// Collapsed means script has reported at least one column through CollapseColumn; this
        /// switches rows to expandable child rows and adds the collapsed table class.
        /// </summary>
        public bool IsCollapsed => _collapsedColumns.Length > 0;

        /// <summary>
        /// Collapsed (responsive) tables always show a narrow control gutter column — even without Details — so
        /// collapsed rows never collide / overlap the first real column. True unless the Details column alone is
        /// already serving as the control (and must not be duplicated).
        /// </summary>
        private bool HasControlGutter => IsCollapsed && Details == null && (!Selectable || SeparateResponsiveControl);

        /// <summary>True for the first data column while it doubles as the collapsed-row control gutter.</summary>
        private bool IsControlGutterColumn(SimpleColumn<TItem> column) =>
            HasControlGutter && !Selectable && _columns.Count > 0 && _columns[0] == column;

        /// <summary>Service columns occupying the leading indexes: Details + selectable checkbox column.</summary>
        private int ServiceColumnsCount => (Selectable ? 1 : 0) + (Details != null ? 1 : 0);

        /// <summary>
        /// Column span for status, details and child rows: the selectable and visible details
        /// columns plus data columns neither hidden nor collapsed, at least 1. Example: Selectable,
        /// details column shown and 4 columns with one hidden gives 1 + 1 + 3 = 5.
        /// </summary>
        private int VisibleColumnCount => Math.Max(1,
            (Selectable ? 1 : 0)
            + (Details != null && DetailsColumnVisible ? 1 : 0)
            + _columns.Where((column, index) =>
                !_hiddenColumns.Contains(index + 1 + ServiceColumnsCount)
                && !_collapsedColumns.Contains(index + 1 + ServiceColumnsCount)).Count());

        /// <summary>
        /// Data column at list index i has table index i + 1 + ServiceColumnsCount, the same scheme
        /// used for the hidden and collapsed index arrays. Example: with Selectable and Details,
        /// column 0 has index 3.
        /// </summary>
        private IEnumerable<SimpleColumn<TItem>> GetCollapsedColumns()
        {
            return _columns.Where((column, index) =>
                _collapsedColumns.Contains(index + 1 + ServiceColumnsCount)
                && !_hiddenColumns.Contains(index + 1 + ServiceColumnsCount));
        }

        /// <summary>
        /// Indicates if the searchable toolbar (search / page size) should be visible
        /// </summary>
        private bool IsToolbarVisible =>
            SearchableColumns.Count > 0
            || ShowPageSize
            || ShowColumnVisibility
            || (ActionsBar != null && ActionBarPosition == ActionBarPosition.Top);

        /// <summary>
        /// Lazily creates the reference so script only gets one for this instance; Dispose sets it
        /// back to null.
        /// </summary>
        private DotNetObjectReference<SimpleTable<TItem>> DotNetObjRef => _dotNetObjRef ??= DotNetObjectReference.Create(this);
        #endregion


        /// <summary>
        /// A column qualifies when it has a Property and either is Searchable or, for client-side
        /// tables with at least one Searchable column, its property on TItem is a string. Entries
        /// without a title are dropped, and SearchTitle takes precedence over Title as the label
        /// shown.
        /// </summary>
        private Dictionary<string, string> GetSearchableColumns()
        {
            var type = typeof(TItem);

            var searchByAllStringColumns = Data != null && ColumnsDic.Values.Any(x => x.Searchable);

            return ColumnsDic.Values.Where(x => x != null && !string.IsNullOrEmpty(x.Property) && (x.Searchable || (searchByAllStringColumns && type.GetProperty(x.Property!)?.PropertyType == typeof(string))))
                .Select(x => new { x.Property, Title = string.IsNullOrEmpty(x.SearchTitle) ? x.Title : x.SearchTitle })
                .Where(x => !string.IsNullOrEmpty(x.Title))
                .ToDictionary(x => x.Property!, x => x.Title)!;
        }

        /// <summary>
        /// Cached until AddColumn or RemoveColumn clears it, because it depends on the registered
        /// columns.
        /// </summary>
        private Dictionary<string, string> SearchableColumns => _searchableColumns ??= GetSearchableColumns();

        /// <summary>
        /// Gets searchable column properties for paged data action
        /// </summary>
        /// <returns>Collection of properties</returns>
        public string[] GetSearchableColumnsProperties()
        {
            return SearchableColumns.Keys.ToArray();
        }

        /// <summary>
        /// Properties of columns not currently hidden, in column order; collapsed columns are still
        /// included.
        /// </summary>
        public string[] GetVisibleColumnProperties()
        {
            return _columns
                .Where((col, index) => !string.IsNullOrEmpty(col.Property)
                    && !_hiddenColumns.Contains(index + 1 + ServiceColumnsCount))
                .Select(col => col.Property!)
                .ToArray();
        }

        /// <summary>
        /// Property names must be unique among columns, because ToDictionary throws on a duplicate
        /// key; columns without a Property are left out.
        /// </summary>
        private Dictionary<string, SimpleColumn<TItem>> ColumnsDic => _columnsDic ??= _columns.Where(x => !string.IsNullOrEmpty(x.Property))
            .ToDictionary(x => x.Property!, x => x);

        /// <summary>
        /// Generate class by hidden columns index
        /// </summary>
        private string HiddenClass => string.Join(" ", _hiddenColumns.Union(_collapsedColumns).Select(i => $"hidden-col-{i}"));

        /// <summary>
        /// Select all or unselect all rows
        /// </summary>
        private async Task AllCheckedChanged(bool val)
        {
            _allChecked = val;
            _selected = val ? _data?.Where(x => SelectableItem?.Invoke(x) ?? true)?.ToList() ?? new() : new();
            await InvokeOnSelectedChanged();
        }

        /// <summary>
        /// Sends a snapshot array to the parameter callback and then raises the .NET event, in that
        /// order.
        /// </summary>
        private async Task InvokeOnSelectedChanged()
        {
            await OnSelectedChanged.InvokeAsync(_selected.ToArray());
            OnSelectedChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Select or unselect cell row
        /// </summary>
        private async Task OnSelectableCellClick(MouseEventArgs e, TItem item)
        {
            if (IsCollapsed && IsExpandArea(e))
            {
                return;
            }

            await ItemCheckedChanged(item, !_selected.Contains(item));
        }

        /// <summary>
        /// Select row checkbox selected
        /// </summary>
        private async Task ItemCheckedChanged(TItem item, bool val)
        {
            // Respect selectability for checkbox-driven UI too, not just the cell/"Select*" API calls.
            if (SelectableItem != null && !SelectableItem(item))
            {
                return;
            }

            if (val)
            {
                if (!_selected.Contains(item))
                    _selected.Add(item);
            }
            else
            {
                _selected.Remove(item);
            }

            _allChecked = _selected.Count > 0 && _selected.Count == (_data?.Length ?? 0);

            await InvokeOnSelectedChanged();
        }

        /// <summary>
        /// The sort expression is resolved here so the first Refresh in OnInitializedAsync already
        /// uses it.
        /// </summary>
        protected override void OnInitialized()
        {
            _orderBy = SetDefaultSorting();
            base.OnInitialized();
        }

        /// <summary>
        /// Order matters: the page size must be known before the first Refresh slices or requests a
        /// page. The reload timer task is started without awaiting, so initialization finishes
        /// while the auto-refresh loop keeps running.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await CommonJs.ImportCss("./_content/TalleRex.Core.WebPortal.Components/css/datagrid/datatables/datatables.bundle.css");

            await LoadPageSize();

            await Refresh();

            InitializeReloadTimer();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// An explicit DefaultOrderBy wins, then the ascending expression, then the descending one
        /// with " DESC" appended, which LoadData recognizes case-insensitively. Example:
        /// DefaultOrderByDesc x =&gt; x.Name yields "Name DESC". The result is written back to
        /// DefaultOrderBy, so Reset returns to the same order.
        /// </summary>
        internal string SetDefaultSorting()
        {
            if (DefaultOrderBy == null && DefaultOrderByAsc != null)
            {
                DefaultOrderBy = ExpressionHelper.GetMemberName(DefaultOrderByAsc);
            }

            if (DefaultOrderBy == null && DefaultOrderByDesc != null)
            {
                DefaultOrderBy = ExpressionHelper.GetMemberName(DefaultOrderByDesc) + " DESC";
            }

            return DefaultOrderBy;
        }

        /// <summary>
        /// Each tick saves the page scroll position, reloads the current page without going to the
        /// first one, and then restores the scroll so background refreshes do not move the view.
        /// </summary>
        private async Task InitializeReloadTimer()
        {
            if (AutoRefreshInterval != null)
            {
                _autoRefreshTimer = new PeriodicTimer(AutoRefreshInterval.Value);
                while (await _autoRefreshTimer.WaitForNextTickAsync())
                {
                    var top = await CommonJs.GetScrollPosition();
                    await Reload(false);
                    await CommonJs.SetScrollPosition(top);
                }
            }
        }

        /// <summary>
        /// Priority: no pager means int.MaxValue, then DefaultPageSize, then the cascading default,
        /// then the provider. A provider value outside SimpleTablePageSize falls back to Size10.
        /// The spinner is disposed in finally even if the provider throws.
        /// </summary>
        private async Task LoadPageSize()
        {
            if (!ShowPager)
            {
                _pageSize = int.MaxValue;
                return;
            }

            if (DefaultPageSize != null)
            {
                _pageSize = (int)DefaultPageSize;
            }
            else if (CascadingDefaultPageSize != null)
            {
                _pageSize = (int)CascadingDefaultPageSize;
            }
            else
            {
                _isLoading = true;
                GlobalSpinner? spinner = null;
                try
                {
                    spinner = await JsHelper.ShowSpinner(JS, Title);
                    var size = await PageSizeProvider.GetPageSize();
                    if (!Enum.IsDefined(typeof(SimpleTablePageSize), size))
                    {
                        size = SimpleTablePageSize.Size10;
                    }

                    _pageSize = (int)size;
                }
                finally
                {
                    _isLoading = false;

                    if (spinner != null)
                    {
                        await spinner.DisposeAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Loads one server-side page and publishes it to the view atomically.
        /// Data stays in <c>_pendingData</c> until the next render, so the body,
        /// pager and <c>TotalRecords</c> never disagree mid-update.
        /// </summary>
        /// <param name="cancellationToken">Cancels superseded paged requests when using <see cref="PagedDataCancellable"/>.</param>
        private async Task LoadPagedData(CancellationToken? cancellationToken)
        {
            // Client-side tables load through LoadData instead.
            if (!IsPaged)
            {
                return;
            }

            // Captures the search text sent with this request so a response for an older text can
            // be recognized and dropped below.
            var filter = _filterValue;
            var pagedFilter = new SimpleTablePagedFilter
            {
                OrderBy = _orderBy,
                PageIndex = _pageIndex,
                PageSize = _pageSize,
                FilterColumn = _filterColumn,
                FilterValue = string.Format(FilterValueFormat, filter),
            };

            SimpleTablePagedData<TItem> data;
            try
            {
                // The token is only read when PagedDataCancellable is set, and Refresh creates a
                // token source exactly in that case.
                data = IsCancellable
                    ? await PagedDataCancellable!(pagedFilter, cancellationToken!.Value)
                    : await PagedData!(pagedFilter);
            }
            catch (OperationCanceledException)
            {
                // A cancelled request was superseded by a newer refresh, so the current page and
                // count stay as they are.
                return;
            }

            // A newer search was issued while this request was in flight.
            if (filter != _filterValue)
            {
                return;
            }

            // If a page is already published, the new one is staged and the body clears until
            // OnAfterRender publishes it; on a first load, or after Reset cleared _data, it goes
            // straight to _data.
            if (_data != null)
            {
                _pendingData = data.Data;
                _data = null;
            }
            else
            {
                _pendingData = null;
                _data = data.Data;
            }

            _recordsCount = data.Total;
        }

        /// <summary>
        /// Load data at client side
        /// </summary>
        private async Task LoadData(bool replaceInPlace = false)
        {
            // The Data delegate runs only when nothing is cached, so paging, sorting and searching
            // reuse the same array until Reload, Reset or ReplaceData replaces it.
            if (_allData == null && Data != null)
            {
                try
                {
                    _allData = await Data();
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }

            if (_allData == null) return;

            var res = _allData.AsEnumerable();

            if (DataFilter != null)
            {
                res = res.Where(DataFilter);
            }

            // FTS
            if (!string.IsNullOrEmpty(_filterValue) && SearchableColumns?.Any() == true)
            {
                // Column values are read through the column's compiled For delegate when it has
                // one, otherwise by reflecting the property or resolving the name with
                // ExpressionHelper.GetValue when it contains a dot.
                var props = SearchableColumns
                    .Where(column => string.IsNullOrEmpty(_filterColumn) || _filterColumn == (string)column.Key)
                    .Where(column => ColumnsDic.ContainsKey(column.Key))
                    .Select(column => new { Key = column.Key, Column = ColumnsDic[column.Key] })
                    .Where(column => column.Column != null)
                    .Select(column => new
                    {
                        Delegate = (column.Column.For == null) ? null : column.Column.CompiledFor,
                        Property = (column.Column.For == null || column.Key.Contains('.')) ? null : typeof(TItem).GetProperty(column.Key),
                        Name = column.Key
                    });
                res = res.Where(item =>
                    props.Any(prop =>
                        ((prop.Delegate != null
                        ? prop.Delegate(item)
                        : prop.Property != null ? prop.Property.GetValue(item) : ExpressionHelper.GetValue(item, prop.Name))
                    ?.ToString() ?? "")
                    .Contains(_filterValue, StringComparison.OrdinalIgnoreCase))
                );
            }

            // Sorting
            if (!string.IsNullOrEmpty(_orderBy))
            {
                // Splits e.g. "Name DESC" into descending = true and propName = "Name"; only the
                // text before the first space names the property.
                var descending = _orderBy!.ToLower().EndsWith(" desc");
                var propName = _orderBy.Split(' ').First().Trim();
                var col = ColumnsDic.ContainsKey(propName) ? ColumnsDic[propName] : null;
                // Sorts by the column's compiled For delegate when it has one, otherwise by
                // reflection or ExpressionHelper.GetValue on the name.
                if (col?.For != null)
                {
                    res = descending ? res.OrderByDescending(col.CompiledFor) : res.OrderBy(col.CompiledFor);
                }
                else
                {
                    var prop = propName.Contains('.') ? null : typeof(TItem).GetProperty(propName);
                    res = descending
                        ? res.OrderByDescending(item => prop == null ? ExpressionHelper.GetValue(item, propName) : prop.GetValue(item))
                        : res.OrderBy(item => prop == null ? ExpressionHelper.GetValue(item, propName) : prop.GetValue(item));
                }
            }

            // Replacement keeps the current page when possible and clamps it to the last existing
            // page. Example: 25 rows, page size 10, page index 5 gives (25 - 1) / 10 = 2; with 0
            // rows the index becomes 0. The page is written straight to _data without staging.
            if (replaceInPlace)
            {
                var fullList = res.ToArray();
                _recordsCount = fullList.Length;
                _pageIndex = Math.Min(_pageIndex, Math.Max(0, (_recordsCount - 1) / _pageSize));
                _pendingData = null;
                _data = fullList.Skip(_pageIndex * _pageSize).Take(_pageSize).ToArray();
                return;
            }

            if (_data != null)
            {
                // Keep old page on screen until the new data renders together with its page meta.
                _pendingData = res.Skip(_pageIndex * _pageSize).Take(_pageSize).ToArray();
                _data = null;
            }
            else
            {
                _pendingData = null;
                _data = res.Skip(_pageIndex * _pageSize).Take(_pageSize).ToArray();
            }
            // Total counted after filtering and searching, which the Pager uses to build its page
            // links.
            _recordsCount = res.Count();
        }

        /// <summary>
        /// Paging changed. Call will reload data
        /// </summary>
        private async Task OnPageIndexChanged(int newPageIndex)
        {
            // Re-selecting the current page does nothing.
            if (_pageIndex != newPageIndex)
            {
                _pageIndex = newPageIndex;
                await Refresh();
            }
        }

        /// <summary>
        /// Page Size Changed. Call will reload data
        /// </summary>
        private async Task OnPageSizeChanged(int newPageSize)
        {
            // A page size change returns to the first page and forgets the page remembered before
            // a search, since that index refers to the old page size.
            if (_pageSize != newPageSize)
            {
                _pageSize = newPageSize;
                _pageIndex = 0;
                _pageIndexBeforeSearch = null;
                await Refresh();
            }
        }

        /// <summary>
        /// Public entry point with the same behaviour as the toolbar's page size selector.
        /// </summary>
        public Task SetPageSize(int pageSize) => OnPageSizeChanged(pageSize);

        /// <summary>
        /// Filter column changed
        /// </summary>
        private async Task OnFilterColumnChanged(string newFilterColumn)
        {
            // Changing the column only reloads while a search text is active; without one the
            // column choice has no effect on the rows.
            if (_filterColumn != newFilterColumn)
            {
                _filterColumn = newFilterColumn;
                if (!string.IsNullOrEmpty(_filterValue))
                {
                    _pageIndex = 0;
                    await Refresh();
                }
            }
        }

        /// <summary>
        /// Filter value debounced changed
        /// </summary>
        private void OnFilterValueChanged(string newFilterValue)
        {
            // The text is stored at once, but the page reset and the refresh run from the
            // throttled callback, so fast typing produces fewer loads.
            if (_filterValue != newFilterValue)
            {
                _filterValue = newFilterValue;
                _searchDebounceDispatcher.Throttle(1000, () =>
                {
                    ApplySearchPageIndex();
                    Refresh(true);
                });
            }
        }

        /// <summary>
        /// Saves the page when a search starts and restores it when the search is cleared. Example:
        /// on page 4 typing "abc" saves 4 and goes to page 0, refining to "abcd" stays on page 0,
        /// clearing the text returns to page 4. Repeating the applied text changes nothing.
        /// </summary>
        private void ApplySearchPageIndex()
        {
            if (_filterValue == _appliedFilterValue)
            {
                return;
            }

            var wasFiltered = !string.IsNullOrEmpty(_appliedFilterValue);
            if (!string.IsNullOrEmpty(_filterValue))
            {
                if (!wasFiltered)
                {
                    _pageIndexBeforeSearch = _pageIndex;
                }

                _pageIndex = 0;
            }
            else if (wasFiltered)
            {
                _pageIndex = _pageIndexBeforeSearch ?? 0;
                _pageIndexBeforeSearch = null;
            }

            _appliedFilterValue = _filterValue;
        }

        private bool IsCancellable => PagedDataCancellable != null;

        /// <summary>
        /// Refresh data, column filter, sorting and column visibility
        /// </summary>
        public async Task Refresh(bool changeState = false)
        {
            // A newer refresh cancels the one still in flight before queuing; the semaphore is
            // per table instance, so refreshes of this table run one at a time.
            _refreshCancelTokenSource?.Cancel();
            await _refreshSemaphore.WaitAsync();
            // A new token source per cancellable refresh; the finally block disposes it and nulls
            // the field so a later Cancel never reaches it.
            if (IsCancellable)
            {
                _refreshCancelTokenSource = new CancellationTokenSource();
            }
            try
            {
                _isLoading = true;
                if (changeState)
                {
                    StateHasChanged();
                }

                var spinner = await JsHelper.ShowSpinner(JS, Title);

                try
                {
                    var keepSelection = SelectionKey != null;

                    if (!keepSelection)
                    {
                        _allChecked = false;
                        if (_selected.Count > 0)
                        {
                            _selected = new();
                            await InvokeOnSelectedChanged();
                        }
                    }

                    // Open child rows refer to the old items, so they are closed before new data
                    // arrives.
                    _expandedRows.Clear();

                    if (IsPaged)
                    {
                        await LoadPagedData(_refreshCancelTokenSource?.Token);
                    }
                    else if (Data != null)
                    {
                        await LoadData();
                    }

                    if (keepSelection)
                    {
                        await RestoreSelectionByKey();
                    }

                    // Runs only after a successful load and after the selection has been restored.
                    await OnRefreshed.InvokeAsync();
                }
                catch (Exception ex)
                {
                    await ErrorHandler.Handle(ex);
                }
                finally
                {
                    _isLoading = false;
                    if (changeState)
                    {
                        StateHasChanged();
                    }

                    if (spinner != null)
                    {
                        await spinner.DisposeAsync();
                    }
                }
            }
            finally
            {
                _refreshCancelTokenSource?.Dispose();
                _refreshCancelTokenSource = null;
                _refreshSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns true when the set of columns with Visible set to false changed since the last
        /// check. Example: snapshot {4}, now {5}: index 4 leaves _hiddenColumns and 5 joins it,
        /// while indexes the user hid through the toolbar remain.
        /// </summary>
        private bool UpdateColumnVisibleIndexes()
        {
            var renderdVisibleCollumnsIndexes = _columns.Where(o => o.Visible == false).Select(col => _columns.IndexOf(col) + 1 + ServiceColumnsCount).ToArray();

            var newIndexes = renderdVisibleCollumnsIndexes.Except(_renderdInvisibleCollumnsIndexes).ToArray();
            var refreshedIndexes = _renderdInvisibleCollumnsIndexes.Except(renderdVisibleCollumnsIndexes).ToArray();
            if (newIndexes.Any() || refreshedIndexes.Any())
            {
                _hiddenColumns = _hiddenColumns.Except(refreshedIndexes).Union(newIndexes).ToArray();
                _renderdInvisibleCollumnsIndexes = renderdVisibleCollumnsIndexes;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Triggers extra renders when the column count changed during the last render or column
        /// visibility changed, so headers and cells catch up with registered columns. A staged page
        /// is then published and rendered.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            if (_renderedColumnsCount != _columns.Count)
            {
                StateHasChanged();
            }

            if (UpdateColumnVisibleIndexes())
            {
                StateHasChanged();
            }
            _renderedColumnsCount = _columns.Count;

            // New server page is on screen — publish it together with its page meta.
            if (_pendingData != null)
            {
                _data = _pendingData;
                _pendingData = null;
                StateHasChanged();
            }

            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// Script setup waits for the first render because the table element reference exists only
        /// then. The layout-ready request waits until loading is done and the column count is
        /// stable, so script measures the final layout.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (_isDisposed) return;

                if (firstRender)
                {
                    _jsComponent = await JS.InnerInvokeAsync<IJSObjectReference>("initSimpleTable", _table, Collapsable, DotNetObjRef);
                }

                if (Collapsable && _jsComponent != null)
                {
                    await _jsComponent.InvokeVoidAsync("onRendered");
                }

                if (OnLayoutReady.HasDelegate && !_layoutReadyRequested && !_isLoading && _renderedColumnsCount == _columns.Count && _jsComponent != null)
                {
                    _layoutReadyRequested = true;
                    await _jsComponent.InvokeVoidAsync("measureAndNotifyLayoutReady");
                }
            }
            catch (ObjectDisposedException)
            {
                // Treats a disposed interop object as disposal of the table, so later renders skip
                // script calls.
                _isDisposed = true;
            }
        }

        public string? OrderBy => _orderBy;

        /// <summary>
        /// Sort directions shown by columns are refreshed only after the reload, so they match the
        /// order the data was actually loaded with.
        /// </summary>
        internal async Task SetOrderBy(string orderBy)
        {
            if (_orderBy != orderBy)
            {
                _orderBy = orderBy;
                await Refresh(true);
                foreach (var col in _columns)
                {
                    col.RefreshSortDirection();
                }
            }
        }

        /// <summary>
        /// Clears both column caches so search columns and the column lookup are rebuilt with the
        /// new column; duplicates are ignored.
        /// </summary>
        internal void AddColumn(SimpleColumn<TItem> column)
        {
            if (!_columns.Contains(column))
            {
                _columns.Add(column);
                _columnsDic = null;
                _searchableColumns = null;
            }
        }

        internal void RemoveColumn(SimpleColumn<TItem> column)
        {
            if (_columns.Contains(column))
            {
                _columns.Remove(column);
                _columnsDic = null;
                _searchableColumns = null;
            }
        }

        /// <summary>
        /// Tracks row components exposed through ISimpleTable.Rows; duplicates are ignored.
        /// </summary>
        internal void AddRow(SimpleRow<TItem> row)
        {
            if (!_rows.Contains(row))
            {
                _rows.Add(row);
            }
        }

        internal void RemoveRow(SimpleRow<TItem> row)
        {
            if (_rows.Contains(row))
            {
                _rows.Remove(row);
            }
        }

        IEnumerable<ISimpleRow> ISimpleTable.Rows => _rows;

        public bool IsLoading => _isLoading;

        /// <summary>
        /// Reload data, column filter, page size and column visibility
        /// </summary>
        public async Task Reset()
        {
            _data = null;
            _orderBy = DefaultOrderBy;
            await LoadPageSize();
            _filterColumn = null;
            _filterValue = null;
            _appliedFilterValue = null;
            _toolBar?.Reset();
            await Reload(true);
        }

        /// <summary>
        /// Reload data from memory or memory and server
        /// </summary>
        public async Task Reload(bool gotoFirstPage = false)
        {
            if (gotoFirstPage)
            {
                _pageIndex = 0;
                _recordsCount = 0;
                _pageIndexBeforeSearch = null;
            }
            _allData = null;

            await Refresh(true);
        }

        /// <summary>
        /// Replace table data without rebuilding rows (client-side only data replacement)
        /// </summary>
        public async Task ReplaceData(TItem[] data)
        {
            if (IsPaged)
            {
                throw new InvalidOperationException("ReplaceData is only supported for client-side tables.");
            }

            if (AsyncRows?.Count > 0 || (RowActions?.Count > 0 || RowActionsAsync?.Count > 0))
            {
                throw new InvalidOperationException("Tables with cached row data/actions must use Reload.");
            }

            // Shares this table's semaphore with Refresh so a replacement never interleaves with a
            // load.
            await _refreshSemaphore.WaitAsync();
            try
            {
                _allData = data;
                await LoadData(replaceInPlace: true);
                _expandedRows.Clear();

                if (SelectionKey != null)
                {
                    await RestoreSelectionByKey();
                }
                else if (_selected.Count > 0)
                {
                    _selected.Clear();
                    _allChecked = false;
                    await InvokeOnSelectedChanged();
                }

                StateHasChanged();
            }
            finally
            {
                _refreshSemaphore.Release();
            }
        }

        /// <summary>
        /// Keeps identity-keyed selection, dropping keys that no longer exist on the current page.
        /// </summary>
        private async Task RestoreSelectionByKey()
        {
            // Uses the staged page when nothing is published yet. Example: selected keys {1, 2, 3}
            // and a new page with items keyed 1 and 3 keep two items, and the changed count
            // publishes the selection.
            var visible = _data ?? _pendingData ?? Array.Empty<TItem>();
            var keys = _selected.Select(SelectionKey!).ToHashSet();
            var restored = visible.Where(item => keys.Contains(SelectionKey!(item))).ToList();
            var removedCount = restored.Count != keys.Count;
            _selected = restored;
            _allChecked = restored.Count > 0 && restored.Count == visible.Length;

            if (removedCount)
            {
                await InvokeOnSelectedChanged();
            }
        }

        /// <summary>
        /// Select rows at client
        /// </summary>
        public async Task SelectWhere(Func<TItem, bool> predicate)
        {
            // Reads the published page, else the staged one; not selectable or no rows means
            // nothing happens. The selection is replaced only if the matching set differs.
            // Example: selection [A, B] and result [B, A] count as equal, so nothing is published.
            var data = _data ?? _pendingData;
            if (data == null || !Selectable) return;

            // select all by predicate
            var list = data.Where(predicate).ToList();
            // update UI on change only
            if (list.Count != _selected.Count || list.Any(item => !_selected.Contains(item)))
            {
                _selected = list;
                StateHasChanged();
                await InvokeOnSelectedChanged();
            }
        }

        /// <summary>
        /// Select rows at server
        /// </summary>
        public async Task Select(Func<TItem[], Task<TItem[]>> data)
        {
            // The delegate receives the current page and returns the items to select, awaited
            // behind the spinner; the selection is replaced and published only if it changed.
            if (_data == null || !Selectable) return;
            var spinner = await JsHelper.ShowSpinner(JS, Title);

            try
            {
                // select all by predicate
                var list = (await data(_data)).ToList();
                // update UI on change only
                if (list.Count != _selected.Count || list.Any(item => !_selected.Contains(item)))
                {
                    _selected = list;
                    StateHasChanged();
                    await InvokeOnSelectedChanged();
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
        /// Runs the action behind the spinner with the table marked as loading; when no page is
        /// published the action is not run at all.
        /// </summary>
        public async Task ShowLoading(Func<Task> action)
        {
            if (_data == null) return;
            _isLoading = true;

            var spinner = await JsHelper.ShowSpinner(JS, Title);

            try
            {
                StateHasChanged();
                await action();
                StateHasChanged();
            }
            finally
            {
                _isLoading = false;

                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Called from script when a column no longer needs collapsing; once none remains, open
        /// child rows are closed because child rows only render while collapsed.
        /// </summary>
        [JSInvokable]
        public void ExpandColumn(int num)
        {
            _collapsedColumns = _collapsedColumns.Where(o => o != num).ToArray();
            if (_collapsedColumns.Length == 0)
            {
                _expandedRows.Clear();
            }

            StateHasChanged();
        }

        [JSInvokable] //Column should be one more because we use this information in responisve column
        public void CollapseColumn(int num)
        {
            // Union keeps each collapsed index only once, so repeated reports do not duplicate it.
            _collapsedColumns = _collapsedColumns.Union(new[] { num }).ToArray();
            StateHasChanged();
        }

        /// <summary>
        /// Fires OnLayoutReady at most once, through ComponentBase.InvokeAsync so the callback runs
        /// on the renderer's dispatcher after a call from script.
        /// </summary>
        [JSInvokable]
        public Task NotifyLayoutReady()
        {
            if (_isDisposed || _layoutReadyNotified || !OnLayoutReady.HasDelegate)
            {
                return Task.CompletedTask;
            }

            _layoutReadyNotified = true;
            return InvokeAsync(() => OnLayoutReady.InvokeAsync());
        }

        /// <summary>
        /// Toggles the responsive child row only for clicks in the left expand strip; clicks
        /// elsewhere in the row are ignored.
        /// </summary>
        private void ExpandRowClick(MouseEventArgs e, TItem item)
        {
            if (IsExpandArea(e))
            {
                if (_expandedRows.Contains(item))
                {
                    _expandedRows.Remove(item);
                }
                else
                {
                    _expandedRows.Add(item);
                }
            }
        }

        /// <summary>
        /// Example: with a gutter and the default width, a click at OffsetX 30 counts as the expand
        /// area; without a gutter only clicks up to 16 do.
        /// </summary>
        private bool IsExpandArea(MouseEventArgs e) => e.OffsetX <= (HasControlGutter ? ExpandAreaWidth : NoGutterExpandAreaWidth);

        /// <summary>
        /// RowRender sees the whole page and the item and fills Attributes, which are then spread
        /// onto the row; without RowRender or a published page the row gets no extra attributes.
        /// </summary>
        private IReadOnlyDictionary<string, object> RowAttributes(TItem item)
        {
            if (RowRender != null && _data != null)
            {
                var args = new RowRenderEventArgs<TItem>()
                {
                    Data = _data,
                    Item = item
                };

                RowRender(args);
                return new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(args.Attributes!);
            }

            return ImmutableDictionary<string, object>.Empty;
        }

        /// <summary>
        /// Disposing the timer ends the auto-refresh loop, and releasing the .NET reference stops
        /// further calls from script.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
            _columns.Clear();
            _rows.Clear();
            _autoRefreshTimer?.Dispose();
            _dotNetObjRef?.Dispose();
            _dotNetObjRef = null;
        }

        /// <summary>
        /// Destroys the script component before disposing its reference, disposes the interop
        /// wrappers, and then runs the synchronous cleanup.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            _isDisposed = true;
            if (_jsComponent != null)
            {
                await _jsComponent.InvokeVoidAsync("destroy");
                await _jsComponent.DisposeAsync();
                _jsComponent = null;
            }

            await JS.DisposeAsync();
            await CommonJs.DisposeAsync();
            Dispose();
        }

        #region Rendering

        /// <summary>
        /// Sequence numbers are fixed per source position for the Blazor diff, so new elements need
        /// their own unused numbers. The table cascades itself so child components inside it can
        /// reach it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<OptionalPanel>(0);
            builder.AddComponentParameter(1, "Title", Title);
            builder.AddComponentParameter(2, "IconClass", IconClass);
            builder.AddComponentParameter(3, "ShowPanel", ShowInPanel);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                panelBuilder.AddContent(5, HeaderContent);
                panelBuilder.OpenComponent<CascadingValue<SimpleTable<TItem>>>(7);
                panelBuilder.AddComponentParameter(8, "Value", this);
                panelBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildTableContent);
                panelBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildTableContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "dataTables_wrapper dt-bootstrap4");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "row");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-12");

            builder.OpenElement(19, "div");
            // The header div stays in the markup but gets d-none when there is nothing to show,
            // keeping the element structure stable.
            builder.AddAttribute(20, "class", (IsToolbarVisible ? "table-header" : "d-none") + " " + ActionsBarClass);
            if (SearchableColumns.Count > 0 || ShowPageSize || ShowColumnVisibility)
            {
                builder.OpenComponent<ToolBar>(22);
                builder.AddComponentParameter(23, "PageSize", _pageSize);
                builder.AddComponentParameter(24, "PageSizeChanged", EventCallback.Factory.Create<int>(this, OnPageSizeChanged));
                builder.AddComponentParameter(25, "ShowPageSize", ShowPageSize);
                builder.AddComponentParameter(26, "ShowColumnVisibility", ShowColumnVisibility);
                builder.AddComponentParameter(27, "SearchableColumns", SearchableColumns);
                builder.AddComponentParameter(28, "Columns", (IEnumerable<ISimpleColumn>)_columns);
                builder.AddComponentParameter(29, "Selectable", Selectable);
                builder.AddComponentParameter(30, "Detailed", Details != null);
                builder.AddComponentParameter(31, "OnFilterColumnChanged", EventCallback.Factory.Create<string>(this, OnFilterColumnChanged));
                builder.AddComponentParameter(32, "OnFilterValueChanged", EventCallback.Factory.Create<string>(this, OnFilterValueChanged));
                builder.AddComponentParameter(33, "AutoFocusSearch", AutoFocusSearch);
                builder.AddComponentParameter(34, "FilterBar", FilterBar);
                builder.AddComponentParameter(35, "HiddenColumns", _hiddenColumns);
                // Toolbar changes to hidden columns replace the array directly;
                // UpdateColumnVisibleIndexes later merges only changes to column Visible flags
                // into it.
                builder.AddComponentParameter(36, "HiddenColumnsChanged", EventCallback.Factory.Create<int[]>(this, (int[] value) => { _hiddenColumns = value; }));
                // The captured toolbar lets Reset clear its search and filter state.
                builder.AddComponentReferenceCapture(37, value => _toolBar = (ToolBar)value);
                builder.CloseComponent();
            }

            if (ActionsBar != null && ActionBarPosition == ActionBarPosition.Top)
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "actions /*mr-auto*/ " + ActionsBarClass);
                builder.AddContent(41, ActionsBar);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(43, "table");
            // Table classes carry the collapsed state and one hidden-col-N class per hidden or
            // collapsed index from HiddenClass.
            builder.AddAttribute(44, "class", "table " + (ShowBorders ? "table-bordered" : "table-borderless") + " " + (ShowHeader ? "" : "table-headerless") + " table-hover table-striped w-100 dataTable dtr-inline " + (IsCollapsed ? "collapsed" : "") + " " + HiddenClass);
            builder.AddElementReferenceCapture(46, value => _table = value);

            builder.OpenElement(47, "thead");
            builder.OpenElement(49, "tr");
            // Header cells follow the same order as row cells: details, then selection, then the
            // column headers.
            if (Details != null && DetailsColumnVisible)
            {
                builder.AddMarkupContent(51, "<th class=\"text-center selectable-header\"></th>");
            }

            if (Selectable)
            {
                builder.OpenElement(52, "th");
                builder.AddAttribute(53, "class", "text-center selectable-header");
                // Clicking anywhere in the header cell toggles select-all; the checkbox stops
                // propagation so its own change is not followed by the cell's click.
                builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AllCheckedChanged(!_allChecked)));
                builder.OpenComponent<CheckBox>(56);
                builder.AddEventStopPropagationAttribute(57, "onclick", true);
                builder.AddComponentParameter(58, "Checked", _allChecked);
                builder.AddComponentParameter(59, "CheckedChanged", EventCallback.Factory.Create<bool>(this, AllCheckedChanged));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.AddContent(60, Columns);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(62, "tbody");
            // While a page is staged the body renders no rows until OnAfterRender publishes it.
            if (_pendingData == null)
            {
                if ((_data?.Length ?? 0) == 0)
                {
                    builder.OpenElement(64, "tr");
                    builder.OpenElement(66, "td");
                    builder.AddAttribute(67, "colspan", VisibleColumnCount);
                    builder.AddAttribute(68, "class", "p-3 simple-table-status-cell");
                    // Spinner only when loading with no published page; an already loaded empty
                    // array shows the empty template or text even during a reload.
                    if (_isLoading && _data == null)
                    {
                        builder.OpenComponent<Spinner>(70);
                        builder.AddComponentParameter(71, "DisplayLabel", true);
                        builder.CloseComponent();
                    }
                    else if (EmptyTemplate != null)
                    {
                        builder.AddContent(72, EmptyTemplate);
                    }
                    else
                    {
                        builder.AddContent(73, EmptyTableText ?? (string)Loc["Empty"]);
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else if (AlwaysShowSpinnerForLoadingData && _isLoading)
                {
                    builder.OpenElement(74, "tr");
                    builder.OpenElement(76, "td");
                    builder.AddAttribute(77, "colspan", VisibleColumnCount);
                    builder.AddAttribute(78, "class", "p-3 simple-table-status-cell");
                    builder.OpenComponent<Spinner>(80);
                    builder.AddComponentParameter(81, "DisplayLabel", true);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    foreach (var item in _data ?? Enumerable.Empty<TItem>())
                    {
                        // Expansion and row attributes are computed here, once per item per table
                        // render, and captured by the row's content lambda.
                        var isExpanded = IsCollapsed && _expandedRows.Contains(item);
                        var attributes = RowAttributes(item);

                        builder.OpenComponent<SimpleRow<TItem>>(82);
                        builder.AddComponentParameter(83, "Data", item);
                        builder.AddComponentParameter(84, "ChildContent", (RenderFragment<TItem>)(context => rowBuilder => BuildRow(rowBuilder, item, isExpanded, attributes)));
                        builder.CloseComponent();

                        // The details row follows its data row and spans all visible columns.
                        if (Details != null && _detailsRow != null && _detailsRow.Equals(item))
                        {
                            builder.OpenElement(143, "tr");
                            builder.OpenElement(145, "td");
                            builder.AddAttribute(146, "colspan", VisibleColumnCount);
                            builder.AddContent(148, Details(item));
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                    }
                }
            }
            builder.CloseElement();

            if (Footer != null)
            {
                builder.OpenElement(149, "tfoot");
                builder.OpenElement(151, "tr");
                builder.AddContent(153, Footer);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            if (ActionsBar != null && ActionBarPosition == ActionBarPosition.Bottom)
            {
                builder.OpenElement(154, "div");
                builder.AddAttribute(155, "class", "actions mr-auto");
                builder.AddContent(157, ActionsBar);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // A page size of int.MaxValue from a hidden pager never reaches here because ShowPager
            // is false in that case.
            if (ShowPager && _pageSize > 0)
            {
                builder.OpenComponent<Pager>(158);
                builder.AddComponentParameter(159, "PageSize", _pageSize);
                builder.AddComponentParameter(160, "RecordsCount", _recordsCount);
                builder.AddComponentParameter(161, "PageIndex", _pageIndex);
                builder.AddComponentParameter(162, "PageIndexChanged", EventCallback.Factory.Create<int>(this, OnPageIndexChanged));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        private void BuildRow(RenderTreeBuilder builder, TItem item, bool isExpanded, IReadOnlyDictionary<string, object> attributes)
        {
            builder.OpenElement(85, "tr");
            builder.AddAttribute(86, "role", "row");
            builder.AddAttribute(87, "class", (isExpanded ? "parent" : "") + " " + RowClass?.Invoke(item));
            // Only collapsed tables react to row clicks, and the click opens the child row from
            // the expand strip.
            builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IsCollapsed ? (Action<MouseEventArgs>)(e => ExpandRowClick(e, item)) : null!));
            builder.AddMultipleAttributes(89, attributes);

            if (Details != null && DetailsColumnVisible)
            {
                builder.OpenElement(91, "td");
                builder.AddAttribute(92, "class", "text-center align-middle " + (IsCollapsed ? "dtr-control" : ""));
                // Cell clicks go through the expand-area check, while the icon stops propagation
                // and toggles details directly.
                builder.AddAttribute(93, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => ToggleDetailsRow(e, item)));
                builder.OpenElement(95, "i");
                builder.AddAttribute(96, "role", "button");
                builder.AddAttribute(97, "class", "fas " + (item!.Equals(_detailsRow) ? "fa-minus" : "fa-plus"));
                builder.AddEventStopPropagationAttribute(98, "onclick", true);
                builder.AddAttribute(99, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleDetailsRow(item)));
                builder.CloseElement();
                builder.CloseElement();
            }

            if (Selectable)
            {
                builder.OpenElement(101, "td");
                // In collapsed tables without Details the checkbox cell acts as the responsive
                // control, marked as a gutter when SeparateResponsiveControl is set.
                builder.AddAttribute(102, "class", "text-center align-middle " + (IsCollapsed && Details == null ? "dtr-control " + (SeparateResponsiveControl ? "dtr-control-gutter" : "") : ""));
                builder.AddAttribute(103, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => OnSelectableCellClick(e, item)));
                builder.OpenComponent<CheckBox>(105);
                builder.AddEventStopPropagationAttribute(106, "onclick", true);
                builder.AddComponentParameter(107, "Checked", _selected.Contains(item));
                builder.AddComponentParameter(108, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool val) => ItemCheckedChanged(item, val)));
                // Items rejected by SelectableItem get a disabled checkbox; ItemCheckedChanged
                // also ignores them.
                builder.AddComponentParameter(109, "Disabled", !(SelectableItem?.Invoke(item) ?? true));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Every registered column gets a cell even when hidden or collapsed; visibility is
            // left to the table's hidden-col-N classes.
            foreach (var column in _columns)
            {
                builder.OpenElement(110, "td");
                builder.AddAttribute(111, "class", "align-middle "
                    + (IsControlGutterColumn(column) ? "dtr-control dtr-control-gutter" : "")
                    + " " + column.Class
                    + " " + (column.Align.HasValue ? EnumHelper.GetText(column.Align.Value) : null));
                builder.OpenComponent<SimpleCell<TItem>>(113);
                builder.AddComponentParameter(114, "Column", column);
                builder.AddComponentParameter(115, "Data", item);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            // The child row lists the collapsed columns of an expanded row below it.
            if (isExpanded)
            {
                builder.OpenElement(116, "tr");
                builder.AddAttribute(117, "class", "child");
                builder.OpenComponent<SimpleRow<TItem>>(119);
                builder.AddComponentParameter(120, "Data", item);
                builder.AddComponentParameter(121, "ChildContent", (RenderFragment<TItem>)(childRow => childBuilder => BuildChildRow(childBuilder, item)));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        private void BuildChildRow(RenderTreeBuilder builder, TItem item)
        {
            builder.OpenElement(122, "td");
            builder.AddAttribute(123, "class", "child");
            builder.AddAttribute(124, "colspan", VisibleColumnCount);
            builder.OpenElement(126, "ul");
            builder.AddAttribute(127, "class", "dtr-details");
            // Only collapsed columns not also hidden are listed, using the same index scheme as
            // the cells.
            foreach (var column in GetCollapsedColumns())
            {
                builder.OpenElement(129, "li");
                // Untitled columns hide their title span and right-align the value.
                builder.AddAttribute(130, "class", string.IsNullOrEmpty(column.Title) ? "text-right" : "");
                builder.OpenElement(132, "span");
                builder.AddAttribute(133, "class", string.IsNullOrEmpty(column.Title) ? "d-none" : "dtr-title");
                builder.AddContent(135, column.Title);
                builder.CloseElement();
                builder.OpenElement(137, "span");
                builder.AddAttribute(138, "class", "dtr-data owrap-anywhere");
                builder.OpenComponent<SimpleCell<TItem>>(140);
                builder.AddComponentParameter(141, "Column", column);
                builder.AddComponentParameter(142, "Data", item);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion
    }
}
