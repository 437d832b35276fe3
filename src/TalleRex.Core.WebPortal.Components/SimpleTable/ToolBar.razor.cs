using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Resources;

namespace TalleRex.Core.WebPortal.Components.SimpleTable
{
    /// <summary>Toolbar component of <see cref="SimpleTable{TItem}"/>.</summary>
    /// <remarks>
    /// <para><see cref="ToolBar"/> renders the toolbar row of the simple table:</para>
    /// <list type="bullet">
    /// <item>Left (<c>tt-filter</c>): a <see cref="DropdownSelector{TItem}"/> for column
    /// selection, rendered together with the search field when searchable columns exist.</item>
    /// <item>Centre (<c>tt-search</c>): a text input with a trailing
    /// <c>brilalin-search-loop</c> glyph inside <c>search-input-wrapper</c>.</item>
    /// <item><c>tt-filterbar</c>: the optional caller-supplied <see cref="FilterBar"/>.</item>
    /// <item><c>tt-colvis</c>: the optional column-visibility picker.</item>
    /// <item>Right (<c>tt-pagesize</c>): the optional rows-per-page dropdown, bound by the
    /// caller via <see cref="PageSize"/> / <see cref="PageSizeChanged"/>.</item>
    /// </list>
    /// </remarks>
    public class ToolBar : ComponentBase, IAsyncDisposable, IDisposable
    {

        #region Properties

        /// <summary>Renders the rows-per-page dropdown zone. Default false (opt-in).</summary>
        [Parameter]
        public bool ShowPageSize { get; set; }

        /// <summary>
        /// Renders the column-visibility picker. When true, the toolbar surfaces a
        /// <see cref="DropdownSelector{TItem}"/> with <c>Multiple="true"</c> driven by
        /// <see cref="VisibleColumnValues"/> — the reciprocal of
        /// <see cref="HiddenColumns"/>.
        ///
        /// Default false (opt-in).
        /// </summary>
        [Parameter]
        public bool ShowColumnVisibility { get; set; }

        /// <summary>
        /// Map of column-name → display-label pairs for the column-filter dropdown.
        /// REQUIRED.
        /// </summary>
        [Parameter, EditorRequired]
        public Dictionary<string, string> SearchableColumns { get; set; }

        /// <summary>
        /// Declared column metadata from the parent table. Drives the column-visibility
        /// picker items (one per declared column, in order; the synthetic
        /// Detailed/Selectable leads come first when their flags are set).
        /// </summary>
        [Parameter, EditorRequired]
        public IEnumerable<ISimpleColumn> Columns { get; set; }

        /// <summary>
        /// Whether the parent table renders the synthetic Selectable lead.
        /// Used by <see cref="ColumnVisibilityItems"/> to position the lead in the picker.
        /// </summary>
        [Parameter, EditorRequired]
        public bool Selectable { get; set; }

        /// <summary>
        /// Whether the parent table renders the synthetic Detailed lead — see <see cref="Selectable"/>.
        /// </summary>
        [Parameter, EditorRequired]
        public bool Detailed { get; set; }

        /// <summary>
        /// Indexes of currently-hidden columns. Read in
        /// <see cref="VisibleColumnValues"/> to compute the picker's pre-selection.
        /// </summary>
        [Parameter]
        public int[] HiddenColumns { get; set; }

        /// <summary>
        /// Raised when the user changes the column-visibility picker selection.
        /// The value is the INVERSE of the picker selection
        /// (hidden = all indexes minus picked indexes).
        /// </summary>
        [Parameter]
        public EventCallback<int[]> HiddenColumnsChanged { get; set; }

        /// <summary>
        /// Caller-supplied filter bar between the search box and the
        /// column visibility picker, rendered only when non-null.
        /// </summary>
        [Parameter]
        public RenderFragment FilterBar { get; set; }

        /// <summary>
        /// Current rows-per-page value driving the page-size dropdown.
        /// </summary>
        [Parameter]
        public int PageSize
        {
            // Reading returns only the backing field and never raises PageSizeChanged.
            get => _pageSize;
            set
            {
                // The equality check stops a parent that echoes the value back through two-way
                // binding from firing PageSizeChanged again in a loop.
                if (_pageSize != value)
                {
                    _pageSize = value;
                    // The callback is fire-and-forget, because a property setter cannot await.
                    // Exceptions from the handler are not observed here.
                    _ = PageSizeChanged.InvokeAsync(value);
                }
            }
        }
        /// <summary>
        /// When the caller never binds PageSize, 10 is both the selected value and the dropdown
        /// label.
        /// </summary>
        private int _pageSize = 10;

        /// <summary>Fired when the user picks a new page size (see <see cref="PageSize"/>).</summary>
        [Parameter]
        public EventCallback<int> PageSizeChanged { get; set; }

        /// <summary>Fired when the user picks a column in the column-filter dropdown.</summary>
        [Parameter]
        public EventCallback<string> OnFilterColumnChanged { get; set; }

        /// <summary>Fired as the user types in the centre search field.</summary>
        [Parameter]
        public EventCallback<string> OnFilterValueChanged { get; set; }

        /// <summary>
        /// Whether the <c>tt-search</c> input auto-focuses on first render.
        /// </summary>
        [Parameter]
        public bool AutoFocusSearch { get; set; }

        /// <summary>
        /// Cascaded from the enclosing <see cref="SimpleTable{TItem}"/>.
        /// </summary>
        [CascadingParameter] public ViewMode ViewMode { get; set; }

        /// <summary>Current column key driving the column-filter dropdown.</summary>
        private string FilterColumn { get; set; }

        /// <summary>Current text driving the centre search field.</summary>
        private string FilterValue { get; set; }

        /// <summary>Ref to the search input for the deferred first-render auto-focus.</summary>
        private ElementReference toolBarSearchRef;

        /// <summary>First-render guard — one-shot auto-focus.</summary>
        private bool isInit = true;

        #endregion

        #region Methods

        /// <summary>Renders the toolbar zones.</summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pb-1 tableTools");

            // The column filter and the search field share one condition. With an empty
            // SearchableColumns both are left out, so the search input ref stays default and
            // auto-focus does nothing. A null dictionary throws here.
            if (SearchableColumns.Count > 0)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "tt-filter");
                builder.OpenComponent<DropdownSelector<string>>(4);
                builder.AddComponentParameter(5, "Class", "table-filter-column-selector");
                builder.AddComponentParameter(6, "Items", FilterColumnItems);
                // The selector is handed the empty key when no column is chosen, so the leading
                // "All" row (key empty string) appears selected.
                builder.AddComponentParameter(7, "SelectedValue", FilterColumn ?? string.Empty);
                builder.AddComponentParameter(8, "OnItemSelected", EventCallback.Factory.Create<string>(this, OnFilterColumnSelected));
                builder.AddComponentParameter(9, "DefaultLabel", (string)loc["All"]);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "tt-search");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "search-input-wrapper");
                builder.OpenElement(14, "input");
                builder.AddAttribute(15, "type", "text");
                builder.AddAttribute(16, "class", "form-control");
                builder.AddAttribute(17, "placeholder", (string)loc["Search"]);
                // FilterValueInternal holds the untrimmed text, so the input keeps the user's
                // spaces while only the callback receives the trimmed value.
                builder.AddAttribute(18, "value", BindConverter.FormatValue(FilterValueInternal));
                // The binder writes through FilterValueInternal on every keystroke, so each change
                // fires OnFilterValueChanged right away with no debounce.
                builder.AddAttribute(19, "oninput", EventCallback.Factory.CreateBinder(this, (string text) => FilterValueInternal = text, FilterValueInternal));
                // This marks "value" as the attribute the oninput binder updates, so the renderer
                // treats the DOM value as changed by the user and does not overwrite it
                // mid-typing.
                builder.SetUpdatesAttributeName("value");
                builder.AddElementReferenceCapture(20, reference => toolBarSearchRef = reference);
                builder.CloseElement();
                builder.AddMarkupContent(21, "<div class=\"input-icon\"><i class=\"brilalin-search-loop\"></i></div>");
                builder.CloseElement();
                builder.CloseElement();
            }

            if (FilterBar != null)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "tt-filterbar");
                builder.AddContent(24, FilterBar);
                builder.CloseElement();
            }

            if (ShowColumnVisibility)
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "tt-colvis column-visibility");
                builder.OpenComponent<DropdownSelector<int>>(27);
                builder.AddComponentParameter(28, "Multiple", true);
                builder.AddComponentParameter(29, "ShowTags", false);
                builder.AddComponentParameter(30, "Class", "column-visibility-selector");
                builder.AddComponentParameter(31, "LeadingIconClass", "brilalin-columns");
                builder.AddComponentParameter(32, "Items", ColumnVisibilityItems);
                // The pre-selection is the complement of HiddenColumns over the picker keys.
                // Hidden indexes with no matching picker key are ignored.
                builder.AddComponentParameter(33, "SelectedValues", VisibleColumnValues);
                builder.AddComponentParameter(34, "OnItemsSelected", EventCallback.Factory.Create<IReadOnlyList<int>>(this, OnColumnVisibilityChanged));
                builder.AddComponentParameter(35, "DefaultLabel", (string)loc["ColumnVisibility"]);
                builder.CloseComponent();
                builder.CloseElement();
            }

            if (ShowPageSize)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "tt-pagesize dataTables_length");
                builder.OpenComponent<DropdownSelector<int>>(38);
                builder.AddComponentParameter(39, "Items", _pageSizeItems);
                builder.AddComponentParameter(40, "SelectedValue", _pageSize);
                // The label is the current size as text, so a PageSize outside the enum list still
                // shows its number even though no item matches it.
                builder.AddComponentParameter(41, "DefaultLabel", _pageSize.ToString());
                // Setting the property rather than the field makes a pick go through the change
                // check and raise PageSizeChanged.
                builder.AddComponentParameter(42, "OnItemSelected", EventCallback.Factory.Create<int>(this, (int size) => PageSize = size));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>One-shot search auto-focus.</summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // This runs on every render until focus succeeds. isInit keeps it to a single
            // FocusAsync call, and a default ref means the search input was not rendered, so the
            // call is skipped.
            if (AutoFocusSearch && (!EqualityComparer<ElementReference>.Default.Equals(toolBarSearchRef, default) && isInit))
            {
                // The flag is cleared before the await, so a render that overlaps a pending
                // FocusAsync does not focus a second time.
                isInit = false;
                await toolBarSearchRef.FocusAsync();
            }
        }

        #region Column-filter dropdown

        /// <summary>
        /// Items for the column-filter <see cref="DropdownSelector{TItem}"/>: a leading
        /// "All" row (key = empty string) plus one item per <see cref="SearchableColumns"/>
        /// entry.
        /// </summary>
        private IReadOnlyList<DropdownSelectorItem<string>> FilterColumnItems
        {
            get
            {
                // The "All" row always comes first with the empty key, which
                // OnFilterColumnSelected turns into null.
                var items = new List<DropdownSelectorItem<string>>
                {
                    new DropdownSelectorItem<string>(string.Empty, loc["All"])
                };
                items.AddRange(SearchableColumns.Select(kv => new DropdownSelectorItem<string>(kv.Key, kv.Value)));
                return items;
            }
        }

        #endregion

        #region Property handlers

        /// <summary>Column-filter selection handler. Empty key (the "All" row) maps to null.</summary>
        private Task OnFilterColumnSelected(string value)
        {
            // An empty string and null both mean "no column". Callers only ever receive null for
            // the "All" row, never an empty string.
            FilterColumn = string.IsNullOrEmpty(value) ? null : value;
            return OnFilterColumnChanged.InvokeAsync(FilterColumn);
        }

        /// <summary>
        /// Centre search field value, bound to the input's <c>oninput</c> event. A changed
        /// value is stored and passed on trimmed through <see cref="OnFilterValueChanged"/>.
        /// </summary>
        private string FilterValueInternal
        {
            get => FilterValue;
            set
            {
                if (FilterValue != value)
                {
                    FilterValue = value;
                    var cb = OnFilterValueChanged;
                    // A null value passes through as null, and anything else is sent trimmed. For
                    // example, "  abc " is stored as typed but reported as "abc".
                    _ = cb.InvokeAsync((value?.Clone() as string)?.Trim());
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Synchronous disposal — nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>Async disposal — disposes the JS interop helper.</summary>
        public async ValueTask DisposeAsync()
        {
            await js.DisposeAsync();
        }

        /// <summary>Toolbar reset path called by the host's <c>Reset()</c>.</summary>
        public void Reset()
        {
            // Going through FilterValueInternal raises OnFilterValueChanged with null when text
            // was present. The column reset does not raise OnFilterColumnChanged.
            FilterValueInternal = null;
            FilterColumn = null;
            FilterValue = null;
        }

        #endregion

        #region Indirect Inputs

        /// <summary>
        /// JS interop helper for this component, disposed with it.
        /// </summary>
        [Inject]
        IInnerJS<ToolBar> js { get; set; }

        /// <summary>Localized string resources for the toolbar labels.</summary>
        [Inject]
        IStringLocalizer<ToolBar> loc { get; set; }
        #endregion

        #endregion
        #region Column visibility picker

        /// <summary>
        /// Selector items for the column-visibility picker. One entry per declared
        /// column, labelled by the column's <see cref="ISimpleColumn.Title"/> — falls
        /// back to <c>#</c> plus the column index when the title is empty.
        ///
        /// Synthetic Detailed + Selectable leads come first (when their flags
        /// are set on the parent table); their positions therefore depend on the
        /// flags rather than on column-declaration order alone.
        ///
        /// Shape: <see cref="DropdownSelectorItem{T}"/><c>&lt;int&gt;</c> — the
        /// <c>Key</c> is the column's 1-based display index.
        /// </summary>
        private IReadOnlyList<DropdownSelectorItem<int>> ColumnVisibilityItems
        {
            get
            {
                var items = new List<DropdownSelectorItem<int>>();
                // Indexes are 1-based and run on across the synthetic leads into the declared
                // columns. With Detailed and Selectable both set, the first declared column gets
                // key 3.
                var index = 1;

                // Detailed must come before Selectable, because the keys have to match the parent
                // table's column order for HiddenColumns to line up.
                if (Detailed)
                {
                    items.Add(new DropdownSelectorItem<int>(index, $"#{index}"));
                    index++;
                }

                if (Selectable)
                {
                    items.Add(new DropdownSelectorItem<int>(index, $"#{index}"));
                    index++;
                }

                foreach (var column in Columns)
                {
                    // A column with an empty title is labelled by its key, for example "#4".
                    var label = string.IsNullOrEmpty(column.Title)
                        ? $"#{index}"
                        : column.Title;
                    items.Add(new DropdownSelectorItem<int>(index, label));
                    index++;
                }

                return items;
            }
        }

        /// <summary>
        /// Indexes currently displayed (= all indexes minus
        /// <see cref="HiddenColumns"/>) — the picker's pre-selection.
        /// </summary>
        private IReadOnlyList<int> VisibleColumnValues
        {
            get
            {
                var hidden = HiddenColumns ?? Array.Empty<int>();
                return ColumnVisibilityItems
                    .Select(x => x.Key)
                    .Where(idx => !hidden.Contains(idx))
                    .ToArray();
            }
        }

        /// <summary>
        /// Dropdown handler — inverts the picked (visible) set into the
        /// hidden set and fires <see cref="HiddenColumnsChanged"/>.
        /// </summary>
        private Task OnColumnVisibilityChanged(IReadOnlyList<int> selected)
        {
            // Only keys from the current items are inverted. With 5 items and a selection of
            // {1,3}, the hidden set is {2,4,5}.
            var allIndexes = ColumnVisibilityItems.Select(x => x.Key).ToArray();
            var hidden = allIndexes.Where(idx => !selected.Contains(idx)).ToArray();
            return HiddenColumnsChanged.InvokeAsync(hidden);
        }

        #endregion

        #region Page size

        /// <summary>
        /// Items for the <c>tt-pagesize</c> page-size selector, one per
        /// <see cref="SimpleTablePageSize"/> value.
        /// </summary>
        private static readonly IReadOnlyList<DropdownSelectorItem<int>> _pageSizeItems =
            Enum.GetValues<SimpleTablePageSize>()
                .Select(x => new DropdownSelectorItem<int>((int)x, ((int)x).ToString()))
                .ToArray();

        #endregion

    }
}
