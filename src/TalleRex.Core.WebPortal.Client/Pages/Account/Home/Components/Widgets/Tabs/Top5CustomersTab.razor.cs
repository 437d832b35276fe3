/*
 * Blazor widget that draws a sentiment heatmap for at most five customers, taken from either the
 * top or the lowest list, and exports negative-sentiment tickets to Excel. When the component
 * starts, and again whenever one of its three data parameters is replaced by a new reference,
 * ProcessHeatmapData turns the incoming series into date labels plus ready-to-draw rows and cells
 * for both lists. The Top and Lowest buttons then only swap which prepared list is shown, with no
 * recomputation. Rendering builds the header, then either an empty message or the heatmap, by hand
 * through RenderTreeBuilder. The export button calls the ConnectWise controller and either saves
 * the returned file through CommonJS or shows a toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs.Models;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class Top5CustomersTab : ComponentBase
{
    [Inject]
    private IConnectWiseController ConnectWiseController { get; set; }
    
    [Inject]
    private CommonJS CommonJs { get; set; }
    
    [Inject]
    private IJSRuntime Js { get; set; }   

    [Parameter]
    public List<CustomerSentimentSeriesUi> TopCustomers { get; set; } = new();

    [Parameter]
    public List<CustomerSentimentSeriesUi> LowestCustomers { get; set; } = new();

    [Parameter]
    public DateTime DateFrom { get; set; }

    [Parameter]
    public DateTime DateTo { get; set; }

    [Parameter]
    public string Company { get; set; }

    [Parameter]
    public Dictionary<string, double> DailyAverageScores { get; set; } = new();

    [Parameter]
    public int UserId { get; set; }

    /// <summary>
    /// Chooses which prepared list is displayed; it is read again on every rebuild, so the user's
    /// choice survives parameter changes.
    /// </summary>
    private bool _showTop = true;
    private bool _isExporting;
    
    /// <summary>
    /// Always points at either _topHeatmapCustomers or _lowestHeatmapCustomers and is never a
    /// separate copy; switching views just reassigns it.
    /// </summary>
    private List<HeatmapCustomerRow> _heatmapCustomers = new();
    private List<HeatmapCustomerRow> _topHeatmapCustomers = new();
    private List<HeatmapCustomerRow> _lowestHeatmapCustomers = new();
    /// <summary>
    /// Column labels for the heatmap header, in the same order as the cells in each row.
    /// </summary>
    private List<string> _dateLabels = new();
    
    /// <summary>
    /// Null-safe check: there must be at least one customer in either list and at least one daily
    /// average. If only the top list has data, the Lowest view still renders headers but no rows.
    /// </summary>
    private bool HasData =>
        (TopCustomers?.Any() == true || LowestCustomers?.Any() == true)
        && DailyAverageScores?.Any() == true;

    /// <summary>
    /// Last seen parameter references. They are compared by reference, so changing the same list in
    /// place does not trigger a rebuild. On the first call these initial empty lists never equal
    /// the supplied parameters, so the data is rebuilt once more after OnInitialized.
    /// </summary>
    private List<CustomerSentimentSeriesUi> _previousTopCustomers = new();
    private List<CustomerSentimentSeriesUi> _previousLowestCustomers = new();
    private Dictionary<string, double> _previousDailyAverageScores = new();

    protected override void OnInitialized()
    {
        ProcessHeatmapData();
    }

    protected override void OnParametersSet()
    {
        if (_previousTopCustomers != TopCustomers ||
            _previousLowestCustomers != LowestCustomers ||
            _previousDailyAverageScores != DailyAverageScores)
        {
            _previousTopCustomers = TopCustomers;
            _previousLowestCustomers = LowestCustomers;
            _previousDailyAverageScores = DailyAverageScores;
            ProcessHeatmapData();
        }
    }

    private void ProcessHeatmapData()
    {
        // The keys of DailyAverageScores alone decide the columns. Keys are sorted as strings, so
        // columns are in time order only if the key format sorts that way. Each key must parse as
        // a DateTime, or Parse throws.
        var orderedKeys = DailyAverageScores.Keys.OrderBy(k => k).ToList();
        _dateLabels = orderedKeys.Select(k => DateTime.Parse(k).ToShortMonthDayString()).ToList();
        
        _topHeatmapCustomers = ProcessCustomersForHeatmap(TopCustomers, orderedKeys);
        _lowestHeatmapCustomers = ProcessCustomersForHeatmap(LowestCustomers, orderedKeys);
        
        // Reapplies the current toggle to the freshly built lists, so the view keeps showing the
        // same side after new data arrives.
        _heatmapCustomers = _showTop ? _topHeatmapCustomers : _lowestHeatmapCustomers;
    }
    
    private List<HeatmapCustomerRow> ProcessCustomersForHeatmap(
        List<CustomerSentimentSeriesUi> customers,
        List<string> dateKeys)
    {
        var result = new List<HeatmapCustomerRow>();

        // Take(5) caps each list at five rows, whatever the size of the parameter list.
        foreach (var customer in customers.Take(5))
        {
            var cells = new List<HeatmapCell>();

            // One cell per column key, so every row has exactly as many cells as there are header
            // labels. A customer score on a date missing from DailyAverageScores is dropped.
            foreach (var dateKey in dateKeys)
            {
                // When the key is missing, TryGetValue leaves score at 0. HasValue false is what
                // marks the cell as empty, and such a cell gets no colour.
                var hasScore = customer.DailyScores.TryGetValue(dateKey, out var score);
                cells.Add(new HeatmapCell
                {
                    Date = DateTime.Parse(dateKey).ToShortMonthDayString(),
                    Value = score,
                    HasValue = hasScore,
                    Color = hasScore ? GetHeatmapColor(score) : ""
                });
            }

            result.Add(new HeatmapCustomerRow
            {
                Name = customer.CustomerName,
                AverageScore = customer.OverallAverageScore,
                Cells = cells
            });
        }

        return result;
    }

    private void ShowTop()
    {
        // The guard skips needless reassignment. After the click callback Blazor re-renders the
        // component automatically, so no explicit StateHasChanged is needed.
        if (!_showTop)
        {
            _showTop = true;
            _heatmapCustomers = _topHeatmapCustomers;
        }
    }

    private void ShowLowest()
    {
        if (_showTop)
        {
            _showTop = false;
            _heatmapCustomers = _lowestHeatmapCustomers;
        }
    }

    /// <summary>
    /// Returns a heatmap color: red (low/negative) → yellow (mid) → green (high/positive).
    /// Scores are 0–10, so we normalise to 0–1 first.
    /// </summary>
    private static string GetHeatmapColor(double score)
    {
        // Clamping maps scores below 0 to red and above 10 to green. It then blends red to amber
        // over the lower half and amber to green over the upper half. For example, 2.5 gives
        // normalized 0.25 and t 0.5, so g = 68 + 0.5·111 = 123 and the result is rgba(239, 123,
        // 68). A score of 7.5 gives t 0.5 in the upper branch, so the result is rgba(136, 188,
        // 81).
        var normalized = Math.Clamp(score / 10.0, 0.0, 1.0);

        int r, g, b;
        if (normalized < 0.5)
        {
            var t = normalized * 2.0;
            r = 239;
            g = (int)(68 + t * (179 - 68));
            b = 68;
        }
        else
        {
            // At exactly 5, normalized is 0.5 and falls into this branch with t 0, giving the
            // midpoint amber (239, 179, 68). At 10 it reaches (34, 197, 94).
            var t = (normalized - 0.5) * 2.0;
            r = (int)(239 - t * (239 - 34));
            g = (int)(179 + t * (197 - 179));
            b = (int)(68 + t * (94 - 68));
        }

        return $"rgba({r}, {g}, {b}, 0.85)";
    }
    
    private static string TruncateName(string name, int maxLength = 20)
    {
        // Expects a non-null name. The result is exactly maxLength characters including the two
        // dots. With 18, a 25-character name becomes its first 16 characters plus "..".
        if (name.Length > maxLength)
            return name.Substring(0, maxLength - 2) + "..";
        return name;
    }
    
    private async Task ExportNegativeTicketsToExcel()
    {
        try
        {
            // The flag is set and a render is forced before the await, so the spinner and the
            // disabled button show while the request is in flight.
            _isExporting = true;
            StateHasChanged();
            
            var excelData = await ConnectWiseController.ExportNegativeSentimentTicketsToExcel(
                UserId, 
                DateFrom, 
                DateTo,
                Company);
            
            // An empty result is treated as "nothing to export" and shown as a localized toast
            // instead of saving an empty file.
            if (excelData.Any())
            {
                // The file name embeds both range ends formatted as yyyy-MM-dd.
                var filename = $"NegativeSentimentTickets_{DateFrom:yyyy-MM-dd}_{DateTo:yyyy-MM-dd}.xlsx";
                await CommonJs.SaveAs(filename, excelData);
            }
            else
            {
                await ErrorHelper.ToastError(Js, new Exception(LocalizationHelper.Localize<Top5CustomersTab>(this, "NoDataFound")), null, 5000);
            }
        }
        catch (Exception ex)
        {
            // Any failure from the controller or the save call ends up here as a toast rather than
            // escaping the click handler.
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        finally
        {
            // Runs on success, on empty data and on error alike, so the button is always
            // re-enabled afterwards.
            _isExporting = false;
            StateHasChanged();
        }
    }

    private string Localize(string key)
    {
        return LocalizationHelper.Localize<Top5CustomersTab>(this, key);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals per source position, as Blazor's diffing needs.
        // Regions let the helper methods restart their own numbering at 0 without colliding with
        // these.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sentiment-top5-customers");

        builder.OpenRegion(2);
        BuildHeader(builder);
        builder.CloseRegion();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "sentiment-top5-customers__content");
        // Either the empty message or the heatmap is emitted, each under its own sequence numbers,
        // so the diff sees a different branch as a different element.
        if (!HasData)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "sentiment-top5-customers__empty");
            builder.AddContent(7, Localize("NoDataFound"));
            builder.CloseElement();
        }
        else
        {
            builder.OpenRegion(8);
            BuildHeatmap(builder);
            builder.CloseRegion();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sentiment-top5-customers__header");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "sentiment-top5-customers__title");
        builder.AddContent(4, Localize("SentimentGradingsTop5Customers"));
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "sentiment-top5-customers__actions");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "sentiment-top5-customers__toggle");

        builder.OpenElement(9, "button");
        // A trailing space is left when the button is inactive, which does not affect the class.
        builder.AddAttribute(10, "class", "toggle-button " + (_showTop ? "toggle-button--active" : ""));
        builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowTop));
        builder.AddContent(12, Localize("Top"));
        builder.CloseElement();

        builder.OpenElement(13, "button");
        builder.AddAttribute(14, "class", "toggle-button " + (!_showTop ? "toggle-button--active" : ""));
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowLowest));
        builder.AddContent(16, Localize("Lowest"));
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(17, "button");
        builder.AddAttribute(18, "class", "export-button");
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportNegativeTicketsToExcel));
        // Blazor omits a boolean attribute whose value is false, so the button is only disabled
        // while an export runs.
        builder.AddAttribute(20, "disabled", _isExporting);
        builder.AddAttribute(21, "title", Localize("ExportNegativeTicketsToExcel"));
        // The spinner and the download icon use separate sequence numbers because they come from
        // different branches.
        if (_isExporting)
            builder.AddMarkupContent(22, "<i class=\"fal fa-spinner fa-spin\"></i>");
        else
            builder.AddMarkupContent(23, "<i class=\"brilalin-download-arrow\"></i>");
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildHeatmap(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sentiment-heatmap");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "sentiment-heatmap__legend");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "sentiment-heatmap__legend-label");
        builder.AddContent(6, Localize("Low"));
        builder.CloseElement();
        builder.AddMarkupContent(7, "<div class=\"sentiment-heatmap__legend-scale\"><div class=\"sentiment-heatmap__legend-gradient\"></div></div>");
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "sentiment-heatmap__legend-label");
        builder.AddContent(10, Localize("High"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "sentiment-heatmap__scrollable");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "sentiment-heatmap__header");
        // An empty first cell keeps the date labels above the cell columns, to the right of the
        // customer-name column in each row.
        builder.AddMarkupContent(15, "<div class=\"sentiment-heatmap__customer-label\"></div>");
        // Each loop pass reuses the same sequence numbers, which is the normal Blazor pattern for
        // repeated content.
        foreach (var dateLabel in _dateLabels)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "sentiment-heatmap__date-label");
            builder.AddContent(18, dateLabel);
            builder.CloseElement();
        }
        builder.AddMarkupContent(19, "<div class=\"sentiment-heatmap__avg-label\">Avg</div>");
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "sentiment-heatmap__body");
        // Each row is wrapped in a region so the numbering inside BuildHeatmapRow, which starts at
        // 0, stays separate from this method's.
        foreach (var customer in _heatmapCustomers)
        {
            builder.OpenRegion(22);
            BuildHeatmapRow(builder, customer);
            builder.CloseRegion();
        }
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
    }

    private static void BuildHeatmapRow(RenderTreeBuilder builder, HeatmapCustomerRow customer)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sentiment-heatmap__row");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "sentiment-heatmap__customer-label");
        // The full name goes in the tooltip, while the visible label is shortened to 18
        // characters.
        builder.AddAttribute(4, "title", customer.Name);
        builder.AddContent(5, TruncateName(customer.Name, 18));
        builder.CloseElement();

        foreach (var cell in customer.Cells)
        {
            // Text for the tooltip only. Empty cells show no value inside the cell and get the
            // no-data class instead of a background colour.
            var cellText = cell.HasValue ? cell.Value.ToString("F1") : "No data";

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "sentiment-heatmap__cell " + (!cell.HasValue ? "sentiment-heatmap__cell--no-data" : ""));
            builder.AddAttribute(8, "style", cell.HasValue ? "background-color: " + cell.Color + ";" : "");
            builder.AddAttribute(9, "title", customer.Name + ": " + cellText + " (" + cell.Date + ")");
            if (cell.HasValue)
            {
                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", "sentiment-heatmap__cell-value");
                builder.AddContent(12, cell.Value.ToString("F1"));
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        var average = customer.AverageScore.ToString("F1");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "sentiment-heatmap__cell sentiment-heatmap__cell--avg");
        // The average cell is always coloured and filled, unlike day cells, since every row has an
        // average.
        builder.AddAttribute(15, "style", "background-color: " + GetHeatmapColor(customer.AverageScore) + ";");
        builder.AddAttribute(16, "title", customer.Name + " Average: " + average);
        builder.OpenElement(17, "span");
        builder.AddAttribute(18, "class", "sentiment-heatmap__cell-value");
        builder.AddContent(19, average);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }
}
