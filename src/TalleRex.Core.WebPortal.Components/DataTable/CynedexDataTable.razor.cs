using AngleSharp;
using AngleSharp.Html.Parser;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.DataTable.Models;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TalleRex.Core.WebPortal.Components.DataTable
{
    /// <summary>
    /// Data table component, that uses jQuery DataTable plugin
    /// </summary>
    [CascadingTypeParameter(nameof(TInput))]
    [InnerJsVersion("1.7.36")]
    public partial class CynedexDataTable<TInput> : ComponentBase, IAsyncDisposable, IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Null until the first render has finished creating the table; public methods that use it
        /// do nothing before then.
        /// </summary>
        private IJSObjectReference? _tableJsComponent;

        private DotNetObjectReference<CynedexDataTable<TInput>>? _netObjectReference;

        /// <summary>
        /// Filled by child columns during their initialisation, so it is complete before
        /// OnAfterRenderAsync runs on first render.
        /// </summary>
        private readonly List<CynedexColumn<TInput>> _columns = [];

        private ElementReference _tableElement;

        #endregion
        #region Parameters

        /// <summary>
        /// Inner content of the table.
        /// </summary>
        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// Template of Action buttons panel.
        /// </summary>
        [Parameter]
        public RenderFragment? ActionsPanel { get; set; }

        /// <summary>
        /// URL to data source of all table rows
        /// </summary>
        [Parameter]
        public string DataSourceUrl { get; set; } = default!;

        /// <summary>
        /// Number of rows that will be shown in the table
        /// </summary>
        [Parameter]
        public int PageLength { get; set; }

        /// <summary>
        /// This name of the table column that will be used as row identifier.
        /// For instance, if it is specified as id, then field id will be used as identifier.
        /// </summary>
        [Parameter]
        public string IdDataField { get; set; } = default!;

        /// <summary>
        /// Name of the property from the DataSourceUrl service.
        /// This property should mark a row as not used.
        /// When this option is enabled, you will be able to select the row.
        /// </summary>
        [Parameter]
        public string? NotSelectField { get; set; }

        /// <summary>
        /// Value of the row that mark it as not selectable
        /// null value means that this row is not selectable
        /// </summary>
        [Parameter]
        public string? NotSelectValue { get; set; }

        /// <summary>
        /// Html table class name
        /// </summary>
        [Parameter]
        public string? ClassName { get; set; }

        /// <summary>
        /// Defines if Server Side Data Table or not.
        /// </summary>
        [Parameter]
        public bool ServerSide { get; set; }

        /// <summary>
        /// Hide main tools panel with buttons. Default: false
        /// </summary>
        [Parameter]
        public bool HideTools { get; set; }

        /// <summary>
        /// Show or Hide header filter row
        /// </summary>
        [Parameter]
        public bool ShowHeaderFilters { get; set; }

        /// <summary>
        /// Show the Processing label when data is loaded in the table.
        /// </summary>
        [Parameter]
        public bool ProcessingEnable { get; set; }

        /// <summary>
        /// Show the Loading label when data is loaded in the table.
        /// </summary>
        [Parameter]
        public bool LoadingEnable { get; set; }

        /// <summary>
        /// Display Empty Table Label
        /// </summary>
        [Parameter]
        public bool DisplayEmptyTableLabel { get; set; } = true;

        /// <summary>
        /// The method of getting data from DataSourceUrl, could be 'GET' or 'POST'.
        /// The dafault value is 'POST'.
        /// </summary>
        [Parameter]
        public string? DataSourceMethod { get; set; }

        /// <summary>
        /// Icon of the Refresh button
        /// </summary>
        [Parameter]
        public string? RefreshButtonIcon { get; set; }

        /// <summary>
        /// Icon of the Search button.
        /// </summary>
        [Parameter]
        public string? SearchButtonIcon { get; set; }

        /// <summary>
        /// Defines if the table selectable or not.
        /// </summary>
        [Parameter]
        public bool SelectableRows { get; set; }

        /// <summary>
        /// Html 'Select All' selectable button
        /// </summary>
        [Parameter]
        public string? SelectedRowIcon { get; set; }

        /// <summary>
        /// Html 'Unselect All' selectable button
        /// </summary>
        [Parameter]
        public string? UnselectedRowIcon { get; set; }

        /// <summary>
        /// Html 'Select All' existing selected rows
        /// </summary>
        [Parameter]
        public string? ExistsSelectedRowsIcon { get; set; }

        /// <summary>
        /// Thin Tools Panel
        /// </summary>
        [Parameter]
        public bool ThinToolsPanel { get; set; } = true;

        /// <summary>
        /// Number of Async Requests per time
        /// </summary>
        [Parameter]
        public int AsyncRequestsNumberPerTime { get; set; } = 25;

        /// <summary>
        /// Event callback which is invoked when Add button is clicked.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnAddRow { get; set; }

        /// <summary>
        /// Event callback which is invoked when Edit button is clicked.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnEditRow { get; set; }

        /// <summary>
        /// Event callback which is invoked when Delete button is clicked.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnDeleteRow { get; set; }

        /// <summary>
        /// Event callback with selected items data.
        /// </summary>
        [Parameter]
        public EventCallback<TableSelectedData> OnRowSelected { get; set; }

        /// <summary>
        /// Event callback which is invoked when the table is refreshed.
        /// </summary>
        [Parameter]
        public EventCallback OnTableRefreshed { get; set; }

        /// <summary>
        /// Event callback which is invoked when the table is created.
        /// </summary>
        [Parameter]
        public EventCallback OnTableCreated { get; set; }

        /// <summary>
        /// Event callback which is invoked when the table is refreshing.
        /// </summary>
        [Parameter]
        public EventCallback OnTableRefreshing { get; set; }

        /// <summary>
        /// Event callback which is invoked to cancel async requests.
        /// </summary>
        [Parameter]
        public EventCallback OnCancelAsyncRequests { get; set; }

        /// <summary>
        /// Actions panel init event callback.
        /// </summary>
        internal EventCallback ActionsPanelInit { get; set; }

        #endregion
        #region Services
        [Inject] private IStringLocalizer<CynedexDataTable<TInput>> Loc { get; set; } = default!;

        [Inject] private IInnerJS<CynedexDataTable<TInput>> Js { get; set; } = default!;

        [Inject] private CommonJS CommonJs { get; set; } = default!;

        #endregion Services
        #region Methods

        /// <summary>
        /// All setup runs only on the first render, because the table element and the child columns
        /// exist only from then on.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                      // The DataTables bundle must be loaded before Init, since the table script
                      // builds on it.
                      await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/datagrid/datatables/datatables.bundle.js", "$.fn.DataTable");

                _netObjectReference = DotNetObjectReference.Create(this);

                var columnComponents = new List<IJSObjectReference>();

                // Columns are initialised one after another in the order they registered, which is
                // the order they are passed to the table.
                foreach (var column in _columns)
                {
                    var jsColumn = await column.InitJsComponent();

                    columnComponents.Add(jsColumn);
                }

                // Localized labels are resolved here and passed as plain strings, so the script
                // never calls back for texts.
                var localizations = new Dictionary<string, string>()
                {
                    { "All", Loc["All"] },
                    { "ColumnVisibility", Loc["ColumnVisibility"] },
                    { "ColVisibility", Loc["ColVisibility"] },
                    { "Add", Loc["Add"] },
                    { "Edit", Loc["Edit"] },
                    { "Delete", Loc["Delete"] },
                    { "Loading3Dot", Loc["Loading3Dot"] },
                    { "NoDataAvailableInTable", Loc["NoDataAvailableInTable"] }
                };

                IJSObjectReference newR = default!;

                // Defaults are applied here, not in the parameters: PageLength 0 becomes 25, and
                // the id field has its first letter lowered, e.g. "Id" becomes "id", to match the
                // property names in the row JSON.
                newR = await Js.InnerInvokeAsync<IJSObjectReference>("Init",
                new DataTableParameters
                {
                    ClassName = ClassName ?? "table table-striped w-100 table-bordered",
                    DataSourceMethod = DataSourceMethod,
                    DataSourceUrl = DataSourceUrl,
                    HideTools = HideTools,
                    ShowHeaderFilters = ShowHeaderFilters,
                    PageLength = PageLength == 0 ? 25 : PageLength,
                    ProcessingEnable = ProcessingEnable,
                    LoadingEnable = LoadingEnable,
                    DisplayEmptyTableLabel = DisplayEmptyTableLabel,
                    IdDataField = IdDataField == null ? null : NamesHelper.FirstCharacterToLower(IdDataField),
                    NotSelectField = NotSelectField ?? string.Empty,
                    NotSelectValue = NotSelectValue,
                    RefreshButtonIcon = RefreshButtonIcon ?? "<i class='fal fa-sync'></i>",
                    SearchButtonIcon = SearchButtonIcon ?? "<i class='fal fa-search'></i>",
                    SelectableRows = SelectableRows,
                    SelectedRowIcon = SelectedRowIcon ?? """
                    <span style='font-size: x-small;' class='has-tooltip color-success-500' title='Unselect Row(s)'><i class='fas fa-square'/></span>
                    """,
                    UnselectedRowIcon = UnselectedRowIcon ?? """
                    <span style='font-size: x-small;' class='has-tooltip' title='Select Row(s)'><i class='fal fa-square'/></span>
                    """,
                    ExistsSelectedRowsIcon = ExistsSelectedRowsIcon ?? """
                    <span style='font-size: x-small;' class='has-tooltip color-warning-500' title='Some Rows selected'><i class='fas fa-square'/></span>
                    """,
                    AddRowEnabled = OnAddRow.HasDelegate,
                    DeleteRowEnabled = OnDeleteRow.HasDelegate,
                    EditRowEnabled = OnEditRow.HasDelegate,
                    ServerSide = ServerSide,
                    AsyncRequestsNumberPerTime = AsyncRequestsNumberPerTime,
                    Localizations = localizations,
                    ThinToolsPanel = ThinToolsPanel
                }, _netObjectReference, columnComponents, _tableElement);

                _tableJsComponent = newR;

                // Runs after the table exists so the actions panel has a place to attach to.
                if (ActionsPanelInit.HasDelegate)
                    await ActionsPanelInit.InvokeAsync();

                if (OnTableCreated.HasDelegate)
                    await OnTableCreated.InvokeAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            await CommonJs.ImportCss("./_content/TalleRex.Core.WebPortal.Components/css/datagrid/datatables/datatables.bundle.css");
        }

        /// <summary>
        /// Invoked when Cancel Async Requests is called.
        /// </summary>
        [JSInvokable]
        public async Task OnBeginAsyncRequestsInvoke()
        {
            // Raises OnCancelAsyncRequests, the same callback as OnCancelAsyncRequestsInvoke.
            if (OnCancelAsyncRequests.HasDelegate)
                await OnCancelAsyncRequests.InvokeAsync();
        }

        /// <summary>
        /// Invoked when one or more rows are selected or unselected.
        /// </summary>
        [JSInvokable]
        public async Task OnRowSelectedInvoke(TableSelectedData tableSelectedData)
        {
            if (OnRowSelected.HasDelegate)
                await OnRowSelected.InvokeAsync(tableSelectedData);
        }

        /// <summary>
        /// Invoked when the table is refreshed.
        /// </summary>
        [JSInvokable]
        public async Task OnTableRefreshedInvoke()
        {
            if (OnTableRefreshed.HasDelegate)
                await OnTableRefreshed.InvokeAsync();
        }

        /// <summary>
        /// Invoked when the table is refreshing.
        /// </summary>
        [JSInvokable]
        public async Task OnTableRefreshingInvoke()
        {
            if (OnTableRefreshing.HasDelegate)
                await OnTableRefreshing.InvokeAsync();
        }

        /// <summary>
        /// Invoked to cancel async requests.
        /// </summary>
        [JSInvokable]
        public async Task OnCancelAsyncRequestsInvoke()
        {
            if (OnCancelAsyncRequests.HasDelegate)
                await OnCancelAsyncRequests.InvokeAsync();
        }

        /// <summary>
        /// Invoked when Add button is clicked.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="items">Items data that will be added.</param>
        /// <param name="success">Success action callback.</param>
        /// <param name="error">Eroor action callback</param>
        [JSInvokable]
        public async Task OnAddRowInvoke(object dt, object items, object success, object error)
        {
            if (OnAddRow.HasDelegate)
            {
                // Only the items are passed on; dt, success and error are received but not used.
                var itemsJson = JsonSerializer.Serialize(items, (JsonSerializerOptions?)null);

                await OnAddRow.InvokeAsync(itemsJson);
            }
        }

        /// <summary>
        /// Invoked when Edit button is clicked.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="items">Items data that will be updated.</param>
        /// <param name="success">Success action callback.</param>
        /// <param name="error">Eroor action callback</param>
        [JSInvokable]
        public async Task OnEditRowInvoke(object dt, object items, object success, object error)
        {
            if (OnEditRow.HasDelegate)
            {
                var itemsJson = JsonSerializer.Serialize(items, (JsonSerializerOptions?)null);

                await OnEditRow.InvokeAsync(itemsJson);
            }
        }

        /// <summary>
        /// Invoked when Delete button is clicked.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="items">Items data that will be deleted.</param>
        /// <param name="success">Success action callback.</param>
        /// <param name="error">Eroor action callback</param>
        [JSInvokable]
        public async Task OnDeleteInvoke(object dt, object items, object success, object error)
        {
            if (OnDeleteRow.HasDelegate)
            {
                var itemsJson = JsonSerializer.Serialize(items, (JsonSerializerOptions?)null);

                await OnDeleteRow.InvokeAsync(itemsJson);
            }
        }

        /// <summary>
        /// Add Column to the table. It should be used with <see cref="CynedexColumn{TInput}"/>.
        /// </summary>
        /// <param name="column"><see cref="CynedexColumn{TInput}"/> object.</param>
        public void AddColumn(CynedexColumn<TInput> column)
        {
            _columns.Add(column);
        }

        /// <summary>
        /// Add Actions Content to the table.
        /// </summary>
        /// <param name="actionElement">HTML element reference to where actions should be added.</param>
        public async Task AddActionElementAsync(ElementReference actionElement)
        {
            // Calls made before the table is created are dropped silently.
            if (_tableJsComponent != null)
                await _tableJsComponent.InvokeVoidAsync("methods.addActionElement", actionElement);
        }

        /// <summary>
        /// Return key values of selected items.
        /// </summary>
        private async Task<TableSelectedData> GetSelectedItemsAsync()
        {
            // Throws if called before the table is created, because the reference is dereferenced
            // without a check.
            var selectedItems = await _tableJsComponent!.InvokeAsync<TableSelectedData>("methods.getSelectedItems");

            return selectedItems;
        }

        /// <summary>
        /// Refresh the table
        /// </summary>
        public async Task RefreshTableAsync()
        {
            if (_tableJsComponent != null)
                await _tableJsComponent.InvokeVoidAsync("methods.refresh");
        }

        /// <summary>
        /// Clear all selected items.
        /// </summary>
        public async Task ClearSelectedItems()
        {
            if (_tableJsComponent != null)
                await _tableJsComponent.InvokeVoidAsync("methods.clearSelectedItems");
        }

        /// <summary>
        /// Change an exsisting data source URL and refresh the table.
        /// </summary>
        public async Task ChangeUrlAndRefreshAsync(string url)
        {
            if (_tableJsComponent != null)
                await _tableJsComponent.InvokeVoidAsync("methods.changeUrlAndRefresh", url);
        }

        /// <inheritdoc />
        async ValueTask IAsyncDisposable.DisposeAsync()
        {
            if (_tableJsComponent is not null)
            {
                // The script table is destroyed before its reference is released; calling destroy
                // after disposal would fail.
                await _tableJsComponent.InvokeVoidAsync("methods.destroy");

                await _tableJsComponent.DisposeAsync();
            }

            await Js.DisposeAsync();

            _netObjectReference?.Dispose();
        }

        /// <summary>
        /// Return selected items of the table, deserialized to <typeparamref name="T"/>.
        /// </summary>
        /// <param name="allItems">Provides all items when all rows are selected.</param>
        /// <param name="compareItems">Compares two items for equality.</param>
        public async Task<T[]> GetSelectedItemsAsync<T>(Func<Task<T[]>> allItems, Func<T, T, bool> compareItems)
        {
            // Explicit selected items take priority; the "all selected" branch is used only when
            // that list is null or empty.
            var selectedItems = await GetSelectedItemsAsync();
            T[] result = [];

            // Each selected row is parsed with case-insensitive names, so camelCase JSON maps to
            // PascalCase properties of T.
            if (selectedItems.SelectedItems != null && selectedItems.SelectedItems.Any())
            {
                result = selectedItems.SelectedItems.Select(i =>
                {
                    var objStr = i.ToJsonString();

                    var serializeOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

                    var acc = JsonSerializer.Deserialize<T>(objStr, serializeOptions);

                    return acc;
                })!.ToArray()!;
            }
            else if (selectedItems.SelectedAll)
            {
                // With everything selected, the full list comes from the caller and the rows the
                // user deselected are then removed from it.
                result = await allItems();

                if (selectedItems.SelectedAllExceptItems != null)
                {
                    var exceptAccounts = selectedItems.SelectedAllExceptItems.Select(i =>
                    {
                        var objStr = i.ToJsonString();

                        var serializeOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

                        var acc = JsonSerializer.Deserialize<T>(objStr, serializeOptions);

                        return acc;
                    }).ToArray();

                    // An item is kept only if compareItems matches none of the excluded rows.
                    // Example: all 10 rows with 2 excluded gives 8.
                    result = result.Where(a => exceptAccounts.All(ae => compareItems(a, ae!) == false)).ToArray();
                }
            }

            // Empty when nothing is selected and SelectedAll is false.
            return result;
        }

        /// <inheritdoc />
        public void Dispose() => _netObjectReference?.Dispose();

        #endregion
    }
}
