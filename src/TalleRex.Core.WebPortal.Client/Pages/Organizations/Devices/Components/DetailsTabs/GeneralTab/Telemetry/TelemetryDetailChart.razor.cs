/*
 * Turns one to three numeric series that share one date array into a chart card with a title,
 * optional value text and a custom legend. OnParametersSet runs BuildChart on each parameter
 * update. BuildChart flattens the series into x/y/series records in _chartData and builds either a
 * multi-series LineConfig or a single-series AreaConfig. BuildRenderTree then draws LineChart when
 * _lineConfig is set and AreaChart otherwise. When Points or Dates has fewer than two entries, it
 * draws a dash placeholder instead of a chart.
 */
using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Chart;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;

public class TelemetryDetailChart : ComponentBase
{
    [Parameter] public string  Title      { get; set; } = "";
    [Parameter] public string? ValueLabel { get; set; }
    [Parameter] public double[]? Points  { get; set; }
    [Parameter] public double[]? Points2 { get; set; }
    [Parameter] public double[]? Points3 { get; set; }
    [Parameter] public DateTime[]? Dates { get; set; }
    [Parameter] public string  Color      { get; set; } = "#6F5EF9";
    [Parameter] public string  Color2     { get; set; } = "#FF9845";
    [Parameter] public string  Color3     { get; set; } = "#E05BF0";
    [Parameter] public string? Label1     { get; set; }
    [Parameter] public string? Label2     { get; set; }
    [Parameter] public string? Label3     { get; set; }
    [Parameter] public string  GradId     { get; set; } = "grad";
    [Parameter] public string  TimeMask   { get; set; } = "HH:mm";
    [Parameter] public Func<double, string>? Formatter { get; set; }
    [Parameter] public string? YAlias { get; set; }

    /// <summary>
    /// _lineConfig also works as the mode flag: non-null means at least one extra series is drawn
    /// and BuildRenderTree uses LineChart, while _areaConfig is only an empty placeholder.
    /// </summary>
    private LineConfig? _lineConfig;
    private AreaConfig  _areaConfig = new();
    private object[]?   _chartData;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        // Rebuilding on every parameter set keeps the chart in step with each new set of points,
        // dates, labels or colours the parent passes.
        BuildChart();
    }

    /// <summary>
    /// An extra series counts only with at least two points and a non-empty label, so a Points2
    /// without Label2 is left out of both the data and the legend.
    /// </summary>
    private bool HasPoints2 => Points2 is { Length: > 1 } && !string.IsNullOrEmpty(Label2);
    private bool HasPoints3 => Points3 is { Length: > 1 } && !string.IsNullOrEmpty(Label3);

    private void BuildChart()
    {
        // With fewer than two points or dates there is no line to draw, so _chartData is nulled
        // and the placeholder replaces any chart from an earlier call.
        if (Points is not { Length: > 1 } || Dates is not { Length: > 1 })
        {
            _chartData = null;
            return;
        }

        bool hasMultiSeries = HasPoints2 || HasPoints3;

        // The x, y and series property names must match XField, YField and SeriesField below. The
        // first series takes its date by the same index, converted to local time, and is named by
        // Label1, then Title.
        _chartData = Points.Select((v, i) => (object)new
        {
            x     = Dates[i].ToLocalTime(),
            y     = v,
            series = Label1 ?? Title ?? "value"
        }).ToArray();

        if (HasPoints2)
        {
            // Extra series reuse Dates by index and clamp past its end: with three dates and five
            // Points2 values, values 3 and 4 both get Dates[2].
            var extra = Points2!.Select((v, i) => (object)new
            {
                x     = Dates[Math.Min(i, Dates.Length - 1)].ToLocalTime(),
                y     = v,
                series = Label2
            }).ToArray();
            // All series go into one flat array, and the series field tells the chart which line
            // each record belongs to.
            _chartData = _chartData.Concat(extra).ToArray();
        }

        if (HasPoints3)
        {
            var extra = Points3!.Select((v, i) => (object)new
            {
                x     = Dates[Math.Min(i, Dates.Length - 1)].ToLocalTime(),
                y     = v,
                series = Label3
            }).ToArray();
            _chartData = _chartData.Concat(extra).ToArray();
        }

        // These axis parts are shared by both axes and both chart kinds: labels use a small muted
        // font while axis lines, ticks and grid are hidden.
        var axisStyle = new TextStyle
        {
            Fill     = "#72768B",
            FontSize = 11
        };

        var axisLine = new BaseAxisLine
        {
            Visible = false,
            Style   = new LineStyle { Stroke = "transparent", LineWidth = 0 }
        };

        var axisTickLine = new BaseAxisTickLine
        {
            Visible = false,
            Style   = new LineStyle { Stroke = "transparent", LineWidth = 0 }
        };

        var axisGrid = new BaseAxisGrid
        {
            Visible = false
        };

        // timeCat treats each date as a category, formatted with TimeMask (hours:minutes by
        // default), with about seven labelled ticks.
        var xAxis = new ValueCatTimeAxis
        {
            Type      = "timeCat",
            Visible   = true,
            Mask      = TimeMask,
            TickCount = 7,
            Label     = new BaseAxisLabel { Style = axisStyle },
            Line      = axisLine,
            TickLine  = axisTickLine,
            Grid      = axisGrid
        };

        var yAxis = new ValueAxis
        {
            Visible  = true,
            Label    = new BaseAxisLabel { Style = axisStyle },
            Line     = axisLine,
            TickLine = axisTickLine,
            Grid     = axisGrid
        };

        // Meta is set only when YAlias is given, as an alias for the y field. Otherwise it is null
        // and the chart keeps its own default.
        Dictionary<string, object>? metaObj = !string.IsNullOrEmpty(YAlias)
            ? new Dictionary<string, object> { ["y"] = new { alias = YAlias } }
            : null;

        if (hasMultiSeries)
        {
            // Colours follow series order, and the list holds only the series actually drawn. With
            // just Points3 present, the list is Color then Color3.
            var colors = new List<string> { Color };
            if (HasPoints2) colors.Add(Color2);
            if (HasPoints3) colors.Add(Color3);

            _lineConfig = new LineConfig
            {
                XField      = "x",
                YField      = "y",
                SeriesField = "series",
                XAxis       = xAxis,
                YAxis       = yAxis,
                Meta        = metaObj,
                Legend      = new Legend { Visible = true },
                Smooth      = true,
                Color       = colors.ToArray(),
                Padding     = "auto"
            };
            _areaConfig = new AreaConfig();
        }
        else
        {
            _lineConfig = null;
            // The area fill is a vertical gradient made by appending two hex alpha digits to
            // Color. With the default #6F5EF9, the first stop is #6F5EF966 and it fades to
            // #6F5EF910, so Color must be a six-digit hex value.
            _areaConfig = new AreaConfig
            {
                XField    = "x",
                YField    = "y",
                XAxis     = xAxis,
                YAxis     = yAxis,
                Meta      = metaObj,
                Legend    = new Legend { Visible = false },
                Smooth    = true,
                Color     = Color,
                AreaStyle = new GraphicStyle { Fill = $"l(90) 0:{Color}66 0.85:{Color}18 1:{Color}10" },
                Padding   = "auto"
            };
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "detail-chart-card");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "detail-chart__header");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "detail-chart__title");
        builder.AddContent(6, Title);
        builder.CloseElement();
        if (!string.IsNullOrEmpty(ValueLabel))
        {
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "detail-chart__value");
            builder.AddContent(9, ValueLabel);
            builder.CloseElement();
        }
        builder.CloseElement();

        // BuildChart fills _chartData only when Points has two or more values, so this test
        // matches its early return.
        if (_chartData is { Length: > 1 })
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "detail-chart__chart-wrapper");
            if (_lineConfig != null)
            {
                builder.OpenComponent<LineChart>(12);
                builder.AddComponentParameter(13, "Config", _lineConfig);
                builder.AddComponentParameter(14, "Data", _chartData);
                builder.AddComponentParameter(15, "Class", "detail-chart__canvas");
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<AreaChart>(16);
                builder.AddComponentParameter(17, "Config", _areaConfig);
                builder.AddComponentParameter(18, "Data", _chartData);
                builder.AddComponentParameter(19, "Class", "detail-chart__canvas");
                builder.CloseComponent();
            }
            builder.CloseElement();

            // The legend lists only the series that BuildChart draws.
            if (HasPoints2)
            {
                // This custom legend appears only when Points2 is drawn, so with Points3 alone
                // nothing is listed here. The first entry falls back to Title, without the "value"
                // default the data uses.
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "detail-chart__legend");
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "detail-chart__legend-dot");
                builder.AddAttribute(24, "style", "background:" + Color);
                builder.CloseElement();
                builder.AddContent(25, " ");
                builder.AddContent(26, Label1 ?? Title);
                builder.AddContent(27, " ");
                builder.OpenElement(28, "span");
                builder.AddAttribute(29, "class", "detail-chart__legend-dot");
                builder.AddAttribute(30, "style", "background:" + Color2);
                builder.CloseElement();
                builder.AddContent(31, " ");
                builder.AddContent(32, Label2);
                if (HasPoints3)
                {
                    builder.OpenElement(33, "span");
                    builder.AddAttribute(34, "class", "detail-chart__legend-dot");
                    builder.AddAttribute(35, "style", "background:" + Color3);
                    builder.CloseElement();
                    builder.AddContent(36, Label3);
                }
                builder.CloseElement();
            }
        }
        else
        {
            // Without chart data a dash is drawn inside the same card, so the header still shows.
            builder.AddMarkupContent(37, "<div class=\"detail-chart__empty\">—</div>");
        }

        builder.CloseElement();
    }
}
