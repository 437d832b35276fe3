/*
 * Renders a title and then either a canvas with a three-item HTML legend or an empty-state
 * message, and draws a stacked bar chart of daily sentiment onto that canvas through JavaScript
 * interop. OnParametersSetAsync compares the incoming list by reference and the view-mode skin
 * against stored copies, and on a change it only sets a pending flag. OnAfterRenderAsync calls
 * RenderChart on the first render or when that flag is set, so drawing runs after the canvas is in
 * the DOM. RenderChart builds date labels, three datasets and axis limits, then passes them to a
 * JS function keyed by a per-instance canvas id, which DisposeAsync later hands to a teardown
 * function.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

/// <summary>
/// Represents a tab displaying sentiment trend as a stacked bar chart in the Sentiment Widget
/// </summary>
public class SentimentTrendTab : ComponentBase, IAsyncDisposable
{
    private const string PositiveColor = "#22C46C";  // Green
    private const string NeutralColor = "#21B6F8";   // Blue
    private const string NegativeColor = "#FF5449";  // Red
    /// <summary>
    /// Pixel width forced on every bar when there are three or fewer days, and the upper limit on
    /// bar width otherwise.
    /// </summary>
    private const int SparseDatasetBarThickness = 72;

    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, so each component instance addresses
    /// only its own canvas, and the same id reaches both JS functions.
    /// </summary>
    private readonly string _chartId = $"sentiment-trend-chart-{Guid.NewGuid():N}";
    /// <summary>
    /// Set in OnParametersSetAsync and cleared in OnAfterRenderAsync, this carries a redraw request
    /// across to the render that follows.
    /// </summary>
    private bool _chartRenderPending;
    /// <summary>
    /// Only the reference is kept, so items added to or changed in the same list instance are not
    /// seen as a change and do not trigger a redraw.
    /// </summary>
    private List<DailySentimentCountUi> _previousDailySentimentCounts = new();
    /// <summary>
    /// Starts as null, so with a null ViewMode the first skin comparison finds no change; the first
    /// data comparison still differs because this list and the parameter default are separate
    /// instances.
    /// </summary>
    private ViewModeSkin? _previousSkin;

    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    /// <summary>
    /// Daily sentiment count historical data to display in the chart
    /// </summary>
    [Parameter]
    public List<DailySentimentCountUi> DailySentimentCounts { get; set; } = new();

    /// <summary>
    /// Gets or sets the current view mode settings for theme colors
    /// </summary>
    [CascadingParameter]
    public ViewMode ViewMode { get; set; } = null!;

    /// <summary>
    /// A null list counts as empty, so the empty-state message is rendered instead of throwing.
    /// </summary>
    private bool HasTrendData => DailySentimentCounts?.Any() == true;

    /// <summary>
    /// Sequence numbers are fixed per source position for Blazor's diffing: the chart branch uses 7
    /// to 31 and the empty branch 32 to 34, so switching branches never reuses a number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sentiment-trend-chart");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "sentiment-trend-chart__title");
        builder.AddContent(4, LocalizationHelper.Localize(this, "Title"));
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "sentiment-trend-chart__content");

        // When this turns true the canvas exists only after the current render completes, which is
        // why drawing waits for OnAfterRenderAsync.
        if (HasTrendData)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "sentiment-trend-chart__chart");
            builder.OpenElement(9, "canvas");
            builder.AddAttribute(10, "id", _chartId);
            // With maintainAspectRatio set to false in the chart options, this cap bounds the
            // chart height.
            builder.AddAttribute(11, "style", "max-height: 350px;");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "sentiment-trend-chart__legend");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "legend-item");
            builder.AddMarkupContent(16, "<span class=\"legend-color legend-color--positive\"></span>");
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "legend-label");
            builder.AddContent(19, LocalizationHelper.Localize(this, "Positive"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "legend-item");
            builder.AddMarkupContent(22, "<span class=\"legend-color legend-color--neutral\"></span>");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "legend-label");
            builder.AddContent(25, LocalizationHelper.Localize(this, "Neutral"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "legend-item");
            builder.AddMarkupContent(28, "<span class=\"legend-color legend-color--negative\"></span>");
            builder.OpenElement(29, "span");
            builder.AddAttribute(30, "class", "legend-label");
            builder.AddContent(31, LocalizationHelper.Localize(this, "Negative"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "sentiment-trend-chart__empty");
            builder.AddContent(34, LocalizationHelper.Localize(this, "NoDataFound"));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // On the first render the flag is usually also set by the first parameter pass; clearing
        // it here keeps the next render from drawing the chart a second time.
        if (firstRender || _chartRenderPending)
        {
            // Later parameter changes are drawn here once the render that may add the canvas has
            // completed.
            _chartRenderPending = false;
            await RenderChart();
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // Reference inequality: passing a new list instance counts as a change even when its
        // contents are identical.
        var dataChanged = _previousDailySentimentCounts != DailySentimentCounts;
        // A skin change needs a redraw because the axis text color is chosen from the skin.
        var skinChanged = _previousSkin != ViewMode?.Skin;

        if (dataChanged || skinChanged)
        {
            _previousDailySentimentCounts = DailySentimentCounts;
            _previousSkin = ViewMode?.Skin;

            // The canvas may not be in the DOM yet, so the change is only recorded here and
            // OnAfterRenderAsync draws the chart once the render has completed.
            _chartRenderPending = true;
        }
    }

    private async Task RenderChart()
    {
        // When the data becomes empty, the canvas has left the render tree, so nothing is sent to
        // JS.
        if (DailySentimentCounts == null || !DailySentimentCounts.Any())
            return;

        // DateTime.Parse uses the current culture and throws on a date string it cannot read,
        // which stops the chart from being drawn.
        var labels = DailySentimentCounts.Select(x => DateTime.Parse(x.Date).ToShortMonthDayString())
                                          .ToList();
        var positiveData = DailySentimentCounts.Select(x => x.PositiveCount).ToList();
        var neutralData = DailySentimentCounts.Select(x => x.NeutralCount).ToList();
        var negativeData = DailySentimentCounts.Select(x => x.NegativeCount).ToList();
        // Example: two days give two labels, so every bar gets the fixed 72-pixel thickness.
        var useFixedBarWidth = labels.Count <= 3;

        // Bars are stacked, so the tallest bar is the largest per-day sum of the three counts.
        // Example: totals 4, 9 and 7 give maxTotal 9, yAxisMax ceil(9.9) = 10 and step ceil(10 /
        // 5) = 2. If all counts are zero, max is 0 and step falls back to 1.
        var maxTotal = (double)DailySentimentCounts.Max(x => x.PositiveCount + x.NeutralCount + x.NegativeCount);
        var yAxisMax = Math.Ceiling(maxTotal * 1.1);
        var yAxisStep = Math.Max(1, Math.Ceiling(yAxisMax / 5));

        var textColor = ViewMode?.Skin == ViewModeSkin.Dark ? "#5C5E66" : "#6B7280";

        // Only the positive dataset gets rounded top corners; the other two pass a radius of 0.
        // Dataset labels are fixed English strings, and Chart.js shows them in the tooltip.
        var datasets = new List<object>
        {
            BuildDataset("Negative Sentiment", negativeData, NegativeColor, 0, useFixedBarWidth), // Red on top
            BuildDataset("Neutral Sentiment", neutralData, NeutralColor, 0, useFixedBarWidth), // Blue in middle
            BuildDataset("Positive Sentiment", positiveData, PositiveColor, new { topLeft = 50, topRight = 50, bottomLeft = 0, bottomRight = 0 }, useFixedBarWidth) // Green on bottom with top radius
        };

        var data = new
        {
            labels,
            datasets
        };

        // The keys follow Chart.js configuration: index mode with intersect off lists all three
        // values for a day when hovering anywhere in its column, and the built-in legend is hidden
        // because the component renders its own.
        var options = new
        {
            responsive = true,
            maintainAspectRatio = false,

            interaction = new
            {
                mode = "index",
                intersect = false
            },

            plugins = new Dictionary<string, object>
            {
                { "legend", new Dictionary<string, object> { { "display", false } } },
                {
                    "tooltip", new
                    {
                        enabled = true,
                        backgroundColor = "rgba(14, 17, 24, 0.86)",
                        borderColor = "#A6AAC1",
                        titleColor = "#DEE1F9",
                        padding = 15,
                        displayColors = true,
                        usePointStyle = true,
                        boxWidth = 8,
                        boxHeight = 8,
                        cornerRadius = 15,
                        boxPadding = 8,
                        titleFont = new { size = 13, weight = 500 },
                        bodyFont = new { size = 13, weight = 500 },
                        labelPointStyle = new { pointStyle = "circle" }
                    }
                }
            },
            scales = new
            {
                x = new
                {
                    stacked = true,
                    grid = new { display = false },
                    ticks = new
                    {
                        color = textColor,
                        font = new { size = 12 },
                        maxRotation = 0,
                        autoSkip = true,
                        maxTicksLimit = 20
                    }
                },
                y = new
                {
                    stacked = true,
                    beginAtZero = true,
                    max = yAxisMax,
                    grid = new { display = false },
                    border = new { display = false },
                    ticks = new
                    {
                        color = textColor,
                        font = new { size = 12 },
                        stepSize = yAxisStep
                    }
                }
            }
        };

        // JS interop serializes the anonymous objects and dictionaries to JSON, so property names
        // here become the keys the chart function reads.
        await JS.InvokeVoidAsync("initSentimentTrendChart", _chartId, data, options);
    }

    /// <summary>
    /// Two object shapes are built because only the sparse case sets barThickness; without it,
    /// Chart.js sizes bars from the two percentages and caps them at 72 pixels.
    /// </summary>
    private static object BuildDataset(string label, List<int> data, string color, object borderRadius, bool useFixedBarWidth)
    {
        // Each bar takes half of its category, and the category takes 80% of its slot on the x
        // axis.
        const double barPercentage = 0.5;
        const double categoryPercentage = 0.8;

        if (useFixedBarWidth)
        {
            return new
            {
                label,
                data,
                backgroundColor = color,
                borderColor = color,
                borderWidth = 0,
                borderRadius,
                borderSkipped = false,
                barPercentage,
                categoryPercentage,
                barThickness = SparseDatasetBarThickness,
                maxBarThickness = SparseDatasetBarThickness
            };
        }

        return new
        {
            label,
            data,
            backgroundColor = color,
            borderColor = color,
            borderWidth = 0,
            borderRadius,
            borderSkipped = false,
            barPercentage,
            categoryPercentage,
            maxBarThickness = SparseDatasetBarThickness
        };
    }

    /// <summary>
    /// Uses the same canvas id as initSentimentTrendChart, so only this instance's chart is torn
    /// down on the JS side.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await JS.InvokeVoidAsync("destroySentimentChart", _chartId);
    }
}
