/*
 * Draws a line chart of daily negative-sentiment counts through JavaScript interop.
 * OnParametersSetAsync compares the incoming list and the cascaded skin with the last ones seen
 * and raises a flag when either differs. OnAfterRenderAsync then draws on the first render or
 * whenever that flag is set. RenderChart turns the counts into labels, data and Chart.js-style
 * options for the script function. DisposeAsync asks the script side to destroy the chart by the
 * same per-instance id.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public partial class NegativeTrendTab : ComponentBase, IAsyncDisposable
{
    [Inject] private IJSRuntime JS { get; set; } = default!;

    [CascadingParameter] public ViewMode ViewMode { get; set; }

    private bool _needsRender;
    /// <summary>
    /// The id is unique per instance, so several of these tabs on one page address separate charts;
    /// the N format gives 32 hex digits without hyphens.
    /// </summary>
    private readonly string _chartId = $"negative-trend-chart-{Guid.NewGuid():N}";

    [Parameter]
    public List<DailySentimentCountUi> DailySentimentCounts { get; set; } = new();

    /// <summary>
    /// Keeps the list reference last seen, not a copy of its contents.
    /// </summary>
    private List<DailySentimentCountUi> _previousDailySentimentCounts = new();
    private ViewModeSkin? _previousSkin;

    private const string NegativeColor = "#FF5449";

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // On the first render the flag is normally already set, because the initial list instance
        // differs from the default one held in the previous-list field.
        if (firstRender || _needsRender)
        {
            // The flag is cleared before the awaited draw, so a parameter change that arrives
            // during the interop call sets it again and triggers another draw.
            _needsRender = false;
            await RenderChart();
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // This is reference equality, so only a new list instance counts as changed; adding items
        // to the same list does not trigger a redraw.
        var dataChanged = _previousDailySentimentCounts != DailySentimentCounts;
        // A missing ViewMode gives a null skin, which is still compared and stored like any other
        // value.
        var themeChanged = _previousSkin != ViewMode?.Skin;

        if (dataChanged || themeChanged)
        {
            _previousDailySentimentCounts = DailySentimentCounts;
            _previousSkin = ViewMode?.Skin;
            
            // The canvas may not exist until the next render, so the draw is left to
            // OnAfterRenderAsync.
            _needsRender = true;
        }
    }

    private async Task RenderChart()
    {
        // For a null or empty list the script is not called, so a chart drawn earlier stays as it
        // was.
        if (DailySentimentCounts == null || !DailySentimentCounts.Any())
            return;

        // DateTime.Parse uses the current culture and throws if a Date string cannot be parsed.
        var labels = DailySentimentCounts
            .Select(x => DateTime.Parse(x.Date).ToShortMonthDayString())
            .ToList();

        var negativeValues = DailySentimentCounts
            .Select(x => (double)x.NegativeCount)
            .ToList();

        var maxValue = negativeValues.Any() ? negativeValues.Max() : 10;
        // This leaves 20% headroom above the highest point, with a floor of 10. For example, a
        // maximum of 7 gives ceil(8.4) = 9, which is raised to 10, while a maximum of 25 gives 30.
        var yAxisMax = Math.Max(10, Math.Ceiling(maxValue * 1.2));

        // Grid and axis colors switch with the skin; any skin other than Dark uses the light
        // colors.
        var isDarkTheme = ViewMode?.Skin == ViewModeSkin.Dark;
        var gridColor = isDarkTheme ? "#5C5E66" : "#6B7280";
        var axisColor = isDarkTheme ? "#FFFFFF" : "#414659";

        // jsColor sends the axis color with the data object, next to the standard labels and
        // datasets.
        var lineData = new
        {
            labels,
            datasets = new object[]
            {
                new
                {
                    label = "Negative Sentiments",
                    data = negativeValues,
                    borderColor = NegativeColor,
                    backgroundColor = NegativeColor,
                    borderWidth = 2,
                    tension = 0.4,
                    pointRadius = 8,
                    pointBackgroundColor = NegativeColor,
                    pointBorderColor = NegativeColor,
                    pointBorderWidth = 3,
                    pointHoverRadius = 10,
                    fill = false
                }
            },
            jsColor = axisColor
        };

        var options = new
        {
            responsive = true,
            maintainAspectRatio = false,
            interaction = new
            {
                mode = "index",
                intersect = false
            },
            layout = new
            {
                padding = new
                {
                    top = 30,
                    right = 10
                }
            },
            plugins = new Dictionary<string, object>
            {
                { "legend", new Dictionary<string, object> { { "display", false } } },
                {
                    "tooltip", new
                    {
                        enabled = true,
                        backgroundColor = "rgba(14, 17, 24, 0.86)",
                        titleColor = "#A6AAC1",
                        bodyColor = "#DEE1F9",
                        padding = 15,
                        displayColors = true,
                        usePointStyle = true,
                        cornerRadius = 8,
                        caretPadding = 8,
                        caretSize = 15,
                        boxPadding = 8,
                        titleFont = new { size = 13, weight = 500 },
                        bodyFont = new { size = 13, weight = 500 },
                        labels = new { pointStyle = "circle" }
                    }
                },
                {
                    "datalabels", new
                    {
                        display = true,
                        color = "#FFFFFF",
                        font = new { family = "Roboto", size = 13, weight = 500 },
                        align = "alternating",
                        offset = 8,
                        formatter = "value"
                    }
                }
            },
            scales = new
            {
                x = new
                {
                    grid = new { display = false },
                    border = new { display = false },
                    ticks = new
                    {
                        color = gridColor,
                        font = new { size = 12 },
                        maxRotation = 0,
                        autoSkip = true,
                        maxTicksLimit = 20,
                        padding = 10
                    }
                },
                y = new
                {
                    display = false,
                    beginAtZero = true,
                    max = yAxisMax,
                    grid = new { display = false }
                }
            }
        };

        // The script receives the instance id, the data and the options, and creates the chart for
        // that id.
        await JS.InvokeVoidAsync(
            "initNegativeTrendChart",
            _chartId,
            lineData,
            options);
    }

    /// <summary>
    /// This runs even if the chart was never drawn, for example when the list was always empty.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await JS.InvokeVoidAsync("destroySentimentChart", _chartId);
    }
}
