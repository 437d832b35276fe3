/*
 * Renders a cost-by-resource-category dashboard card by hand: a loading spinner, a no-data
 * message, or a header with total cost and last update time, a proportional color bar, a top-N
 * strip and a sortable, searchable list whose rows expand into paginated sub-items. Data comes
 * from the injected dashboard controller, first for today during initialization and later for any
 * date a parent passes to BindChartData. LoadDataByDate stores the result in _data, sorts its
 * items by value descending and fills _totalCost and _lastData, which BuildRenderTree then reads.
 * Click handlers only change private fields (sort direction, search text, opened category,
 * per-category page), and each render derives the rest from them.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts;

public class AzureCostByResources : ComponentBase
{
    #region Controller

    /// <summary>
    /// Used only to pass to ErrorHelper.ToastError when a load fails; no other JS interop happens
    /// in this component.
    /// </summary>
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; }

    #endregion
    
    #region Properties

    /// <summary>
    /// These filters are read only when LoadDataByDate runs, so a new value takes effect on the
    /// next BindChartData call. A null group or subscription array is sent as empty.
    /// </summary>
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public string[] SelectedResourceGroups { get; set; }
    [Parameter] public string[] SelectedSubscriptions { get; set; }
    [Parameter] public bool IsSystemLevelMode { get; set; }
    
    /// <summary>
    /// Number of top items to display in the "Top resources" section.
    /// Defaults to 3.
    /// </summary>
    [Parameter] 
    public int TopItemsCount { get; set; } = 3;

    /// <summary>
    /// Starts true so the first render shows the spinner while the initial load is still running.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSearchFieldVisible;
    /// <summary>
    /// Kept as a current-culture "N2" string and parsed back to decimal at render time, so
    /// formatting and parsing must keep using the same culture.
    /// </summary>
    private string _totalCost;
    private string _lastData;
    /// <summary>
    /// Holds null, "DESC" or "ASC"; ToggleSortDirection cycles through them and
    /// GetFilteredDataItems and the list colors switch on them.
    /// </summary>
    private string _sortDirection;
    private string _searchValue;
    private AzureResourcesDataChartUi _data;
    /// <summary>
    /// At most one category row is expanded at a time; render compares each list item to this field
    /// to mark it opened.
    /// </summary>
    private ResourcesItemChartUi _openedCategory;

    /// <summary>
    /// Number of sub-items per page inside an expanded category; GetPaginatedItems and
    /// GetTotalPages both depend on it.
    /// </summary>
    private const int ItemsPerPage = 10;
    /// <summary>
    /// Attribute name added with no value to every element and every raw markup fragment so scoped
    /// styles keyed to it apply; an element rendered without it loses those styles.
    /// </summary>
    private const string CssScope = "b-bw4ksd5cro";
    /// <summary>
    /// Fallback bar color when the dataset carries no background colors.
    /// </summary>
    private const string DefaultColor = "#24B2A3";
    /// <summary>
    /// Remembers the page per category and is not cleared when a category closes, so reopening a
    /// category returns to the page it was left on.
    /// </summary>
    private readonly Dictionary<ResourcesItemChartUi, int> _currentPages = new();

    /// <summary>
    /// Currency symbol for the currency of the loaded cost data.
    /// </summary>
    private string CurrencySymbol => _data?.Dimension.ToCurrencySymbol() ?? "$ ";

    #endregion

    #region Component

    /// <summary>
    /// The framework renders once this task completes, so LoadData does not call StateHasChanged
    /// itself.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadData();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Entry point for a parent to reload the card for another date; the whole date goes to the
    /// controller as year, month and day.
    /// </summary>
    public async Task BindChartData(DateTime workDate)
    {
        try
        {
            _isLoading = true;
            // Forces a render before the await so the spinner is visible during the request.
            StateHasChanged();
            await LoadDataByDate(workDate);
        }
        catch (Exception e)
        {
            // Failures are reported as a toast instead of escaping to the caller; the finally
            // block still clears the spinner.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Each builder call carries a fixed sequence number the renderer uses to diff one render
    /// against the next; numbers repeat inside loops by design, and any new call needs its own
    /// number not used elsewhere in this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "cost");
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<Spinner>(3);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // Covers both a missing result and an empty item list; the rest of the method can then
        // assume at least one item.
        if (_data?.Items == null || !_data.Items.Any())
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "cost border-bottom-0");
            builder.AddAttribute(6, CssScope);
            builder.AddContent(7, LocalizationHelper.Localize(this, "NoData"));
            builder.CloseElement();
            return;
        }

        // Sums every item, including zero or negative values, and serves as the denominator for
        // both the bar and the list percentages.
        var totalValue = _data.Items.Sum(x => x.Value);
        // Only the first dataset's backgroundColor array is used for colors; a missing dataset
        // makes GetColor fall back to DefaultColor.
        var dataset = _data.Datasets?.FirstOrDefault();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "cost");
        builder.AddAttribute(10, CssScope);

        // Header with total cost and last update time
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "cost-header");
        builder.AddAttribute(13, CssScope);
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "total-cost");
        builder.AddAttribute(16, CssScope);
        // Raw markup gets the scope attribute written into its text, the same way elements get it
        // through AddAttribute.
        builder.AddMarkupContent(17, $"<div class=\"total-cost__icon\" {CssScope}><span class=\"brilalin-dollar\" {CssScope}></span></div>\n");
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "total-cost__price");
        builder.AddAttribute(20, CssScope);
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "total-cost__price__value");
        builder.AddAttribute(23, CssScope);
        builder.AddContent(24, CurrencySymbol);
        // Parses the stored current-culture string and reformats it as N2; with no loaded total it
        // shows "0.00".
        builder.AddContent(25, _totalCost == null ? "0.00" : Convert.ToDecimal(_totalCost).ToString("N2"));
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "total-cost__price__description");
        builder.AddAttribute(29, CssScope);
        builder.AddContent(30, LocalizationHelper.Localize(this, "TotalCost"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(31, "\n");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "last-updated");
        builder.AddAttribute(34, CssScope);
        builder.OpenElement(35, "span");
        builder.AddAttribute(36, "class", "last-updated__text");
        builder.AddAttribute(37, CssScope);
        builder.AddContent(38, LocalizationHelper.Localize(this, "LastUpdated"));
        builder.CloseElement();
        builder.AddMarkupContent(39, "\n");
        builder.OpenElement(40, "span");
        builder.AddAttribute(41, CssScope);
        builder.AddContent(42, _lastData);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(43, "\n");

        // Cost bar split by category
        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "cost-line");
        builder.AddAttribute(46, CssScope);
        var barIndex = 0;
        // Non-positive items get no segment. Because Items was sorted by value descending in
        // LoadDataByDate, positive items come first, so barIndex matches their list position and
        // their colors line up with the top section and the default list order.
        foreach (var item in _data.Items.Where(x => x.Value > 0))
        {
            // Example: values 60, 30 and 10 give widths 60%, 30% and 10%; invariant culture keeps
            // the decimal point a dot in CSS, as in "33.333", whatever the user's locale.
            var percent = item.Value / totalValue * 100;
            var color = GetColor(dataset?.backgroundColor, barIndex);
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "style", $"width: {percent.ToString(CultureInfo.InvariantCulture)}%; background-color: {color};");
            builder.AddAttribute(49, "title", $"{item.ResourceCategory} - {CurrencySymbol}{item.Value:N2}");
            builder.AddAttribute(50, CssScope);
            builder.CloseElement();
            barIndex++;
        }
        builder.CloseElement();
        builder.AddMarkupContent(51, "\n");

        // Top items
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "cost-top");
        builder.AddAttribute(54, CssScope);
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "cost-top-title");
        builder.AddAttribute(57, CssScope);
        builder.AddContent(58, LocalizationHelper.Localize(this, "TopResources"));
        builder.AddContent(59, " ");
        // The title shows the configured count even when fewer items exist.
        builder.AddContent(60, TopItemsCount);
        builder.CloseElement();
        builder.AddMarkupContent(61, "\n");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "cost-top__container");
        // Exposes the count as a CSS custom property so the stylesheet can size the grid to it.
        builder.AddAttribute(64, "style", $"--top-items-count: {TopItemsCount};");
        builder.AddAttribute(65, CssScope);
        var topIndex = 0;
        // Takes the first TopItemsCount items of the value-descending list, so these are the most
        // expensive categories.
        foreach (var item in _data.Items.Take(TopItemsCount).ToList())
        {
            var color = GetColor(dataset?.backgroundColor, topIndex);
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "cost-top__item");
            builder.AddAttribute(68, CssScope);
            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "cost-top__item-header");
            builder.AddAttribute(71, CssScope);
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "cost-top__item-icon");
            builder.AddAttribute(74, "style", $"background-color: {color};");
            builder.AddAttribute(75, CssScope);
            builder.AddMarkupContent(76, $"<span class=\"brilalin-dollar\" {CssScope}></span>");
            builder.CloseElement();
            builder.AddMarkupContent(77, "\n");
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "cost-top__item-price");
            builder.AddAttribute(80, CssScope);
            builder.AddContent(81, CurrencySymbol);
            builder.AddContent(82, item.Value.ToString("N2"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(83, "\n");
            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "cost-top__description");
            builder.AddAttribute(86, CssScope);
            builder.AddContent(87, item.ResourceCategory);
            builder.CloseElement();
            builder.CloseElement();
            topIndex++;
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Sortable and searchable list
        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "cost-list");
        builder.AddAttribute(90, CssScope);
        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "class", "cost-list__header");
        builder.AddAttribute(93, CssScope);
        builder.OpenElement(94, "div");
        // The "active" class marks any sort other than the default value-descending order.
        builder.AddAttribute(95, "class", "cost-sort " + (_sortDirection == null ? string.Empty : "active"));
        builder.AddAttribute(96, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleSortDirection));
        builder.AddAttribute(97, CssScope);
        builder.AddMarkupContent(98, $"<span class=\"brilalin-reverse\" {CssScope}></span>\n");
        builder.OpenElement(99, "span");
        builder.AddAttribute(100, "class", "cost-sort__text");
        builder.AddAttribute(101, CssScope);
        builder.AddContent(102, GetSortDirectionText());
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(103, "\n");
        builder.OpenElement(104, "div");
        builder.AddAttribute(105, "class", "cost-search");
        builder.AddAttribute(106, CssScope);
        // The input is rendered only while toggled on; the search icon stays visible either way.
        if (_isSearchFieldVisible)
        {
            builder.OpenComponent<TextInput<string>>(107);
            builder.AddAttribute(108, "AutoFocus", true);
            builder.AddAttribute(109, "Value", _searchValue);
            // Each change stores the text, and the callback bound to this component triggers a
            // re-render that reapplies the filter.
            builder.AddAttribute(110, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchValue = value));
            builder.CloseComponent();
        }
        builder.OpenElement(111, "span");
        builder.AddAttribute(112, "class", "brilalin-search-loop");
        builder.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleSearchFieldVisibility));
        builder.AddAttribute(114, CssScope);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(115, "\n");

        builder.OpenElement(116, "ul");
        builder.AddAttribute(117, "class", "cost-lines");
        builder.AddAttribute(118, CssScope);
        var lineIndex = 0;
        var colors = dataset?.backgroundColor ?? Array.Empty<string>();
        // Used for "DESC" so that a reversed name order gets the color array in reverse as well.
        var reversedColors = colors.AsEnumerable().Reverse().ToArray();
        var filteredItems = GetFilteredDataItems();
        // Shown when a search matches nothing; the loop below then adds no rows.
        if (!filteredItems.Any())
        {
            builder.OpenElement(119, "li");
            builder.AddAttribute(120, "class", "cost-line");
            builder.AddAttribute(121, CssScope);
            builder.OpenElement(122, "span");
            builder.AddAttribute(123, "class", "cost-line__header");
            builder.AddAttribute(124, CssScope);
            builder.OpenElement(125, "span");
            builder.AddAttribute(126, "class", "cost-line__text");
            builder.AddAttribute(127, CssScope);
            builder.AddContent(128, LocalizationHelper.Localize(this, "NoData"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        foreach (var item in filteredItems)
        {
            // Guards against a zero total, which would otherwise divide by zero.
            var percent = totalValue == 0 ? 0 : item.Value / totalValue * 100;
            // Example: colors [A, B, C] in "DESC" order give the first row C, the second B and the
            // third A.
            var useForwardColors = _sortDirection == null || _sortDirection == "ASC";
            var color = GetColor(useForwardColors ? colors : reversedColors, lineIndex);
            var isOpened = _openedCategory == item;

            builder.OpenElement(129, "li");
            builder.AddAttribute(130, "class", "cost-line " + (isOpened ? "opened" : null));
            // Each row's click captures its own item, so toggling opens or closes exactly that
            // category.
            builder.AddAttribute(131, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleCategory(item)));
            builder.AddAttribute(132, CssScope);
            builder.OpenElement(133, "span");
            builder.AddAttribute(134, "class", "cost-line__header");
            builder.AddAttribute(135, CssScope);
            builder.OpenElement(136, "span");
            builder.AddAttribute(137, "class", "cost-line__text");
            builder.AddAttribute(138, CssScope);
            builder.AddContent(139, item.ResourceCategory);
            builder.CloseElement();
            builder.AddMarkupContent(140, "\n");
            builder.OpenElement(141, "span");
            builder.AddAttribute(142, "class", "cost-line__value");
            builder.AddAttribute(143, CssScope);
            builder.AddContent(144, CurrencySymbol);
            builder.AddContent(145, item.Value.ToString("N2"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(146, "\n");
            builder.OpenElement(147, "span");
            builder.AddAttribute(148, "class", "cost-list__progress");
            builder.AddAttribute(149, CssScope);
            builder.OpenElement(150, "span");
            builder.AddAttribute(151, "style", $"width: {percent.ToString(CultureInfo.InvariantCulture)}%; background-color: {color};");
            builder.AddAttribute(152, CssScope);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Sub-items render only for the opened row, one page at a time.
            if (isOpened && item.Items != null && item.Items.Any())
            {
                var pageItems = GetPaginatedItems(item);
                var totalPages = GetTotalPages(item);
                var currentPage = GetCurrentPage(item);

                builder.OpenElement(153, "ul");
                builder.AddAttribute(154, "class", "cost-lines-sub");
                builder.AddAttribute(155, CssScope);
                foreach (var subItem in pageItems)
                {
                    builder.OpenElement(156, "li");
                    builder.AddAttribute(157, "class", "cost-line-sub");
                    builder.AddAttribute(158, CssScope);
                    builder.OpenElement(159, "span");
                    builder.AddAttribute(160, "class", "cost-line__header");
                    builder.AddAttribute(161, CssScope);
                    builder.OpenElement(162, "span");
                    builder.AddAttribute(163, "class", "cost-line__text");
                    builder.AddAttribute(164, CssScope);
                    // Falls back to the category name when a sub-item has no resource name.
                    builder.AddContent(165, !string.IsNullOrEmpty(subItem.Resource) ? subItem.Resource : subItem.ResourceCategory);
                    builder.CloseElement();
                    builder.AddMarkupContent(166, "\n");
                    builder.OpenElement(167, "span");
                    builder.AddAttribute(168, "class", "cost-line__value");
                    builder.AddAttribute(169, CssScope);
                    builder.AddContent(170, CurrencySymbol);
                    builder.AddContent(171, subItem.Value.ToString("N2"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Paging controls appear only when there is more than one page, that is more than
                // ItemsPerPage sub-items.
                if (totalPages > 1)
                {
                    builder.OpenElement(172, "li");
                    builder.AddAttribute(173, "class", "cost-line-pagination");
                    builder.AddAttribute(174, CssScope);
                    builder.OpenElement(175, "div");
                    builder.AddAttribute(176, "class", "pagination-controls");
                    builder.AddAttribute(177, CssScope);
                    builder.OpenElement(178, "button");
                    builder.AddAttribute(179, "class", "pagination-btn " + (currentPage == 1 ? "disabled" : ""));
                    builder.AddAttribute(180, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPreviousPage(item)));
                    // A false value drops the disabled attribute from the button; GoToPreviousPage
                    // and GoToNextPage also check the bounds themselves.
                    builder.AddAttribute(181, "disabled", currentPage == 1);
                    builder.AddAttribute(182, CssScope);
                    builder.AddMarkupContent(183, $"<span class=\"brilalin-arrow arrow-left\" {CssScope}></span>");
                    builder.CloseElement();
                    builder.AddMarkupContent(184, "\n");
                    builder.OpenElement(185, "span");
                    builder.AddAttribute(186, "class", "pagination-info");
                    builder.AddAttribute(187, CssScope);
                    builder.AddContent(188, currentPage);
                    builder.AddContent(189, " / ");
                    builder.AddContent(190, totalPages);
                    builder.CloseElement();
                    builder.AddMarkupContent(191, "\n");
                    builder.OpenElement(192, "button");
                    builder.AddAttribute(193, "class", "pagination-btn " + (currentPage == totalPages ? "disabled" : ""));
                    builder.AddAttribute(194, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToNextPage(item)));
                    builder.AddAttribute(195, "disabled", currentPage == totalPages);
                    builder.AddAttribute(196, CssScope);
                    builder.AddMarkupContent(197, $"<span class=\"brilalin-arrow arrow-right\" {CssScope}></span>");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            lineIndex++;
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion
    #region Logic

    /// <summary>
    /// Initial load for today; unlike BindChartData it calls no StateHasChanged because
    /// initialization already renders around it.
    /// </summary>
    private async Task LoadData()
    {
        try
        {
            _isLoading = true;

            await LoadDataByDate(DateTime.Today);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task LoadDataByDate(DateTime workDate)
    {
        // The call passes both date parts and the filter parameters; the two empty strings are
        // passed as they stand.
        _data = await AzureDashboardController.GetAzureCostByResourcesData(
            OrgItemId,
            workDate.Year,
            workDate.Month,
            workDate.Day,
            string.Empty,
            string.Empty,
            IsSystemLevelMode,
            SelectedResourceGroups ?? [],
            string.Join(";", SelectedSubscriptions ?? [])
        );

        if (_data.Items?.Count > 0)
        {
            // The total is taken before sorting; order does not change the sum.
            _totalCost = _data.Items.Sum(i => i.Value).ToString("N2", CultureInfo.CurrentCulture);
            // This value-descending order is what the top section and the cost bar rely on.
            _data.Items = _data.Items.OrderByDescending(x => x.Value).ToList();
            
            // Get last record time
            await GetLastDataRecord();
        }
        else
        {
            _totalCost = decimal.Zero.ToString("N2", CultureInfo.CurrentCulture);
        }
    }

    private async Task GetLastDataRecord()
    {
        DateTime? lastColectedData = await AzureDashboardController.GetAzureUtilizationLastTimeRecords(OrgItemId);
        // Uses the current culture's general date and time format; a null time shows an empty
        // string.
        _lastData = lastColectedData != null ? lastColectedData.Value.ToString("G") : string.Empty;
    }

    /// <summary>
    /// Picks a color by position and wraps around, for example five colors and index 7 give
    /// colors[2]; a null or empty array gives DefaultColor.
    /// </summary>
    private static string GetColor(string[] colors, int index)
    {
        return colors != null && colors.Length > 0 ? colors[index % colors.Length] : DefaultColor;
    }

    /// <summary>
    /// Cycles null to "DESC" to "ASC" and back to null; any other value stays unchanged.
    /// </summary>
    private void ToggleSortDirection()
    {
        _sortDirection = _sortDirection switch
        {
            null => "DESC",
            "DESC" => "ASC",
            "ASC" => null,
            _ => _sortDirection
        };
    }

    /// <summary>
    /// The default null state shows the "ASC" label, the same as explicit "ASC".
    /// </summary>
    private string GetSortDirectionText()
    {
        return _sortDirection switch
        {
            "DESC" => LocalizationHelper.Localize(this, "DESC"),
            "ASC" => LocalizationHelper.Localize(this, "ASC"),
            _ => LocalizationHelper.Localize(this, "ASC")
        };
    }
    
    /// <summary>
    /// Null sorts by value descending, "ASC" by category name ascending, and "DESC" by name
    /// descending. The search is a case-insensitive substring match on ResourceCategory, and items
    /// with a null category never match.
    /// </summary>
    private IEnumerable<ResourcesItemChartUi> GetFilteredDataItems()
    {
        if (_data?.Items == null)
            return Array.Empty<ResourcesItemChartUi>();

        var sortedItems = _sortDirection switch
        {
            null => _data.Items.OrderByDescending(x => x.Value),
            "ASC" => _data.Items.OrderBy(x => x.ResourceCategory),
            _ => _data.Items.OrderByDescending(x => x.ResourceCategory)
        };

        return !string.IsNullOrEmpty(_searchValue)
            ? sortedItems.Where(x => x.ResourceCategory?.Contains(_searchValue, StringComparison.OrdinalIgnoreCase) ?? false)
            : sortedItems;
    }

    /// <summary>
    /// While search text is present the field cannot be hidden, since the filter is still applied;
    /// the click only forces a re-render.
    /// </summary>
    private void ToggleSearchFieldVisibility()
    {
        if (!string.IsNullOrEmpty(_searchValue))
        {
            StateHasChanged();
            return;
        }
        _isSearchFieldVisible = !_isSearchFieldVisible;
    }

    /// <summary>
    /// Opening a category closes any other one; clicking the open row again closes it.
    /// </summary>
    private void ToggleCategory(ResourcesItemChartUi item)
    {
        _openedCategory = _openedCategory == item ? null : item;
        
        // Initialize page when category is opened
        if (_openedCategory == item && !_currentPages.ContainsKey(item))
        {
            _currentPages[item] = 1;
        }
    }

    /// <summary>
    /// Sorts sub-items by value descending, then skips whole pages; for example page 3 skips 20
    /// items and takes up to 10.
    /// </summary>
    private IEnumerable<ResourcesItemChartUi> GetPaginatedItems(ResourcesItemChartUi category)
    {
        if (category.Items == null || !category.Items.Any())
            return Array.Empty<ResourcesItemChartUi>();

        var currentPage = _currentPages.GetValueOrDefault(category, 1);
        return category.Items
            .OrderByDescending(x => x.Value)
            .Skip((currentPage - 1) * ItemsPerPage)
            .Take(ItemsPerPage);
    }

    /// <summary>
    /// Rounds up, for example 23 sub-items give ceil(2.3) = 3 pages; no sub-items give 0.
    /// </summary>
    private static int GetTotalPages(ResourcesItemChartUi category)
    {
        if (category.Items == null || !category.Items.Any())
            return 0;
            
        return (int)Math.Ceiling((double)category.Items.Count / ItemsPerPage);
    }

    /// <summary>
    /// Categories never opened count as page 1.
    /// </summary>
    private int GetCurrentPage(ResourcesItemChartUi category)
    {
        return _currentPages.GetValueOrDefault(category, 1);
    }

    /// <summary>
    /// Stops at page 1 so the skip offset never goes negative.
    /// </summary>
    private void GoToPreviousPage(ResourcesItemChartUi category)
    {
        var currentPage = GetCurrentPage(category);
        if (currentPage > 1)
        {
            _currentPages[category] = currentPage - 1;
        }
    }

    /// <summary>
    /// Stops at the last page computed from the current sub-item count.
    /// </summary>
    private void GoToNextPage(ResourcesItemChartUi category)
    {
        var currentPage = GetCurrentPage(category);
        var totalPages = GetTotalPages(category);
        if (currentPage < totalPages)
        {
            _currentPages[category] = currentPage + 1;
        }
    }

    #endregion
}
