/*
 * Renders one table header cell for a column of a cascading SimpleTable and keeps the column's
 * sort state in step with the table's OrderBy string. On initialization the column fills in
 * Property from the For expression and Title from the localizer, reads its sort direction, and
 * registers with the table. A click flips the direction and sends a new OrderBy string back to the
 * table. Reset re-reads the direction, and Dispose unregisters the column.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.Helpers;
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Components.SimpleTable
{
    /// <summary>
    /// Lets Blazor infer TItem for child components from this column's generic argument.
    /// </summary>
    [CascadingTypeParameter(nameof(TItem))]
    public class SimpleColumn<TItem> : ComponentBase, IDisposable, ISimpleColumn
    {
        /// <summary>
        /// Sort direction shown in the header: null means unsorted, true ascending, false
        /// descending.
        /// </summary>
        private bool? _asc = null;
        private Func<TItem, object> _compiledFor = null;

        [CascadingParameter] internal SimpleTable<TItem>? SimpleTable { get; set; }
        /// <summary>
        /// Column Title
        /// </summary>
        [Parameter] public string? Title { get; set; }
        /// <summary>
        /// SearchTitle, Searchable, Width, MinWidth and the other parameters through Class are read
        /// by the table or by this header's rendering.
        /// </summary>
        [Parameter] public string? SearchTitle { get; set; }
        /// <summary>
        /// Data property
        /// </summary>
        [Parameter] public string? Property { get; set; }
        /// <summary>
        /// Enable Sort
        /// </summary>
        [Parameter] public bool Sortable { get; set; }
        [Parameter] public bool Searchable { get; set; }
        [Parameter] public int? Width { get; set; }
        [Parameter] public int? MinWidth { get; set; }
        [Parameter] public ColumnAlign? Align { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public bool Collapsible { get; set; } = true;
        [Parameter] public SizeUnit WidthUnit { get; set; } = SizeUnit.px;
        /// <summary>
        /// Generate Custom Content
        /// </summary>
        [Parameter] public RenderFragment<TItem>? ChildContent { get; set; }
        [Parameter] public RenderFragment<RowDataActions<TItem>>? ActionsContent { get; set; }
        [Parameter] public RenderFragment<ISimpleColumn>? TitleContent { get; set; }
        [Parameter] public Expression<Func<TItem, object>>? For { get; set; }
        [Parameter] public string? Class { get; set; }
        /// <summary>
        /// Field, Template, Filterable and HeaderTemplate: the names some pages give For, ChildContent, Searchable and a
        /// plain header fragment.
        /// </summary>
        [Parameter] public Expression<Func<TItem, object>>? Field { get => For; set => For = value; }
        [Parameter] public RenderFragment<TItem>? Template { get => ChildContent; set => ChildContent = value; }
        [Parameter] public bool Filterable { get => Searchable; set => Searchable = value; }
        [Parameter] public RenderFragment? HeaderTemplate { get; set; }
        /// <summary>
        /// OrderBy, Header, HeaderAlign, CssClass and WidthSize: the names the documentation notes list gives For,
        /// Title, Align, Class and WidthUnit; it also sets OrderByAsDefault, Grow and SortIndex, which the table's
        /// DefaultOrderByAsc and layout already cover.
        /// </summary>
        [Parameter] public Expression<Func<TItem, object>>? OrderBy { get => For; set => For = value; }
        [Parameter] public string? Header { get => Title; set => Title = value; }
        [Parameter] public ColumnAlign? HeaderAlign { get => Align; set => Align = value; }
        [Parameter] public string? CssClass { get => Class; set => Class = value; }
        [Parameter] public SizeUnit WidthSize { get => WidthUnit; set => WidthUnit = value; }
        [Parameter] public bool OrderByAsDefault { get; set; }
        [Parameter] public bool Grow { get; set; }
        [Parameter] public int SortIndex { get; set; }
        /// <summary>
        /// Builds a delegate from For on first read (AddNullPropagations, then Compile) and caches
        /// it in _compiledFor, so later reads reuse it; null while For is null.
        /// </summary>
        internal Func<TItem, object>? CompiledFor
        {
            get
            {
                return _compiledFor ??= For?.AddNullPropagations().Compile();
            }
        }
        [Inject] private IStringLocalizer<TItem> LocData { get; set; } = null!;

        /// <summary>
        /// Maps AllowSort and _asc to a header class, checking AllowSort first so a column that
        /// cannot sort always gets "sorting_disabled".
        /// </summary>
        private string? SortingClass
        {
            get
            {
                if (!AllowSort)
                    return "sorting_disabled";

                if (_asc == null)
                    return "sorting";

                return _asc.Value ? "sorting_asc" : "sorting_desc";
            }
        }
        /// <summary>
        /// Yields Width followed by the text from WidthUnit.GetText() and a semicolon, or an empty
        /// string when Width is null, so the style attribute never holds an empty declaration.
        /// </summary>
        private string? WidthStyle => Width != null ? $"width: {Width}{WidthUnit.GetText()};" : "";
        private string? MinWidthStyle => MinWidth != null ? $"min-width: {MinWidth}{WidthUnit.GetText()};" : "";

        /// <summary>
        /// Sorting needs both the Sortable flag and a non-empty Property, because Property is the
        /// name sent to the table as OrderBy.
        /// </summary>
        private bool AllowSort => !string.IsNullOrEmpty(Property) && Sortable;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "th");
            // The class attribute joins the sort class, Class, the alignment text and
            // "never-collapse" with spaces, so null or empty parts leave extra spaces.
            builder.AddAttribute(1, "class", $"{SortingClass} {Class} {Align?.GetText()} {(Collapsible ? "" : "never-collapse")}");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddAttribute(3, "style", WidthStyle + " " + MinWidthStyle);

            // Header content is chosen in order of precedence: TitleContent receives this column,
            // then HeaderTemplate, then the plain Title text.
            if (TitleContent != null)
                builder.AddContent(4, TitleContent(this));
            else if (HeaderTemplate != null)
                builder.AddContent(6, HeaderTemplate);
            else
                builder.AddContent(5, Title);

            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // Without a cascading table the column does not derive Property or Title and does not
            // register.
            if (SimpleTable == null)
                return;

            if (Property == null && For != null)
                Property = For.GetMemberName();

            // The localized title is looked up with Property as the key, so an explicit Title
            // always wins.
            if (Title == null && Property != null)
                Title = this.LocData?[Property];

            RefreshSortDirection();
            SimpleTable!.AddColumn(this);

            base.OnInitialized();
        }

        /// <summary>
        /// Compares case-insensitively, so Property "Name" with OrderBy "Name DESC" gives "name
        /// desc", sets _asc to false and shows "sorting_desc"; "name" or "name asc" gives true, and
        /// anything else gives null.
        /// </summary>
        internal void RefreshSortDirection()
        {
            var orderby = SimpleTable!.OrderBy?.ToLower() ?? "";
            var oldAsc = _asc;

            if (AllowSort && !string.IsNullOrEmpty(orderby))
            {
                var prop = Property?.ToLower();
                if (orderby == prop || orderby == prop + " asc")
                    _asc = true;
                else if (orderby == prop + " desc")
                    _asc = false;
                else
                    _asc = null;
            }
            else
                _asc = null;

            // Re-renders only when the direction actually changed, so the table can call this on
            // every column cheaply.
            if (_asc != oldAsc)
                StateHasChanged();
        }

        private async Task OnClick()
        {
            if (!AllowSort || SimpleTable == null)
                return;

            // Cycles null to true, true to false and false to true, so the first click always
            // sorts ascending.
            _asc = !_asc ?? true;
            // Sends the bare Property for ascending or Property plus " DESC" for descending;
            // RefreshSortDirection's lowercasing lets the column read this string back.
            await SimpleTable.SetOrderBy(Property + (_asc == true ? "" : " DESC"));
        }

        public void Reset()
        {
            RefreshSortDirection();
        }

        /// <summary>
        /// Clearing SimpleTable after removal makes a later OnClick return early instead of calling
        /// a table the column has left.
        /// </summary>
        public void Dispose()
        {
            SimpleTable?.RemoveColumn(this);
            SimpleTable = null;
        }
    }
}
