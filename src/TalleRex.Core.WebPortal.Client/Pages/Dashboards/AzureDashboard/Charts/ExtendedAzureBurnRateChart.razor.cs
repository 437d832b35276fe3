/*
 * Fetches one month of Azure burn-rate figures and shows them as cost, revenue and margin amounts
 * with optional forecasts, a budget or system-wide limit, and a mixed area/line chart. The
 * cascading ViewMode picks the layout. When IsVw is set it renders a budget tile, value blocks and
 * the chart; otherwise it renders a Panel with inline values and the chart. A caller drives it
 * through BindChartData, which fetches the data, lets GetData fill the display fields and build
 * the series, lets GetConfig build the chart options, and pushes them to the MixChart captured at
 * render time. The loading flag wraps the whole sequence, so spinners show while it runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Chart;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Azure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureDashboard.Charts;

public class ExtendedAzureBurnRateChart : ComponentBase
{
    /// <summary>
    /// Set by AddComponentReferenceCapture in whichever layout renders. It stays null until the
    /// first render, and BindChartData dereferences it without a check.
    /// </summary>
    MixChart _chart;

    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter]
    public string[] SelectedResourceGroups { get; set; }
    [Parameter]
    public string[] SelectedSubscriptions { get; set; }

    /// <summary>
    /// A null ViewMode is treated as IsVw false, which selects the panel layout.
    /// </summary>
    [CascadingParameter]
    ViewMode ViewMode { get; set; }
    [Inject]
    IJSRuntime JS { get; set; }
    [Inject]
    IStringLocalizer<ExtendedAzureBurnRateChart> Loc { get; set; }
    [Inject]
    IAzureDashboardController AzureDashboardController { get; set; }

    /// <summary>
    /// While true, every amount renders a Spinner instead of its value. It is only changed through
    /// IsChartLoadingChanged, so each change also triggers a re-render.
    /// </summary>
    bool _isChartLoading;

    /// <summary>
    /// This and the amount fields below hold strings written with the "0.00" format by GetData.
    /// They are null until the first successful load, which FormatAmount shows as "0.00" and the
    /// panel layout shows as empty.
    /// </summary>
    string _costValue;

    string _revenueValue;

    string _marginValue;

    string _costForecastValue;

    string _revenueForecastValue;

    string _marginForecastValue;

    /// <summary>
    /// Holds Budget or SystemwideLimit, chosen by OrgItemId with the same zero test as BudgetLabel.
    /// </summary>
    string _budgetValue;

    string _currency;

    /// <summary>
    /// Both flags start false, so forecasts and the over-budget warning stay hidden until GetData
    /// sets them.
    /// </summary>
    bool _forecastVisible;

    bool _overBudgetVisible;

    /// <summary>
    /// OrgItemId 0 means the system-wide limit is shown in place of a budget. GetData applies the
    /// same rule when picking the value.
    /// </summary>
    string BudgetLabel => OrgItemId == 0 ? Loc["SystemLimit"] : Loc["Budget"];

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor can diff the tree. The IsVw branch uses
    /// 0–23 and the panel branch uses 24–26, and the early return keeps the Panel from also being
    /// emitted.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ViewMode?.IsVw ?? false)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "burnrate-budget");
            builder.AddMarkupContent(2, "<span class=\"brilalin-dollar burnrate-budget-icon\"></span>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "burnrate-budget-info");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "burnrate-budget-value");
            builder.AddMarkupContent(7, "<span>$</span> ");
            builder.OpenElement(8, "span");
            builder.AddContent(9, FormatAmount(_budgetValue));
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "burnrate-budget-label");
            builder.AddContent(12, BudgetLabel);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "burnrate-header");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "burnrate-values-container");
            // Each helper call sits in its own region so the helper can restart its sequence
            // numbers at 0. The same helper is emitted three times here, which would otherwise
            // repeat numbers within one frame.
            builder.OpenRegion(17);
            RenderValueBlock(builder, string.Empty, (string)Loc["Cost"], _costValue, _costForecastValue);
            builder.CloseRegion();
            builder.OpenRegion(18);
            // The trailing space makes the icon class "revenue month" or "revenue forecast". The
            // empty cost prefix yields just "month" or "forecast".
            RenderValueBlock(builder, "revenue ", (string)Loc["Revenue"], _revenueValue, _revenueForecastValue);
            builder.CloseRegion();
            builder.OpenRegion(19);
            RenderValueBlock(builder, "margin ", (string)Loc["Margin"], _marginValue, _marginForecastValue);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "burnrate-chart");
            builder.OpenComponent<MixChart>(22);
            builder.AddComponentReferenceCapture(23, value => _chart = (MixChart)value);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // The panel layout hands RenderPanelContent to the Panel as its ChildContent, so the
        // values and chart render inside the panel body.
        builder.OpenComponent<Panel>(24);
        builder.AddAttribute(25, "Title", (string)Loc["Title"]);
        builder.AddAttribute(26, "ChildContent", (RenderFragment)RenderPanelContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits the current-month row and, only when _forecastVisible is true, a divider plus a
    /// forecast row that reuse the same label and icon prefix.
    /// </summary>
    void RenderValueBlock(RenderTreeBuilder builder, string iconPrefix, string label, string value, string forecastValue)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "burnrate-value-block");
        builder.OpenRegion(2);
        RenderMetricRow(builder, iconPrefix + "month", label, false, value);
        builder.CloseRegion();
        if (_forecastVisible)
        {
            builder.AddMarkupContent(3, "<div class=\"burnrate-metric-divider\"></div>");
            builder.OpenRegion(4);
            RenderMetricRow(builder, iconPrefix + "forecast", label, true, forecastValue);
            builder.CloseRegion();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// The icon class is passed through unchanged. isForecast only appends a line break and the
    /// localized "Forecast" word under the label.
    /// </summary>
    void RenderMetricRow(RenderTreeBuilder builder, string iconClass, string label, bool isForecast, string value)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "burnrate-metric-row");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "burnrate-value-icon " + iconClass);
        builder.AddMarkupContent(4, "<span class=\"brilalin-dollar\"></span>");
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "burnrate-value-info");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "burnrate-value-label");
        builder.AddContent(9, label);
        if (isForecast)
        {
            builder.AddMarkupContent(10, "<br />");
            builder.AddContent(11, (string)Loc["Forecast"]);
        }
        builder.CloseElement();
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "burnrate-value-amount");
        // While loading, the amount slot holds a Spinner. Once loaded it holds "$" plus the value
        // formatted by FormatAmount.
        if (_isChartLoading)
        {
            builder.OpenComponent<Spinner>(14);
            builder.CloseComponent();
        }
        else
        {
            builder.AddMarkupContent(15, "<span>$</span> ");
            builder.OpenElement(16, "span");
            builder.AddContent(17, FormatAmount(value));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Lays out swatch-and-amount pairs for cost, revenue and margin, then the three forecasts if
    /// visible, then the budget, then the over-budget warning. The chart sits after the row div,
    /// not inside it.
    /// </summary>
    void RenderPanelContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-12 row mb-2 pr-0");
        builder.OpenRegion(2);
        RenderPanelValue(builder, "bg-cost rounded px-1", (string)Loc["Cost"], _costValue);
        builder.CloseRegion();
        builder.OpenRegion(3);
        RenderPanelValue(builder, "bg-revenue rounded px-1 ml-3", (string)Loc["Revenue"], _revenueValue);
        builder.CloseRegion();
        builder.OpenRegion(4);
        RenderPanelValue(builder, "bg-margin rounded px-1 ml-3", (string)Loc["Margin"], _marginValue);
        builder.CloseRegion();
        if (_forecastVisible)
        {
            builder.OpenRegion(5);
            RenderPanelForecast(builder, "bg-cost-forecast rounded px-1 ml-3", (string)Loc["Cost"], _costForecastValue);
            builder.CloseRegion();
            builder.OpenRegion(6);
            RenderPanelForecast(builder, "bg-revenue-forecast rounded px-1 ml-3", (string)Loc["Revenue"], _revenueForecastValue);
            builder.CloseRegion();
            builder.OpenRegion(7);
            RenderPanelForecast(builder, "bg-margin-forecast rounded px-1 ml-3", (string)Loc["Margin"], _marginForecastValue);
            builder.CloseRegion();
        }
        builder.OpenRegion(8);
        RenderPanelValue(builder, "bg-budget rounded px-1 ml-3", BudgetLabel, _budgetValue);
        builder.CloseRegion();
        // The warning appears only when GetData found the final cost forecast above the budget or
        // limit.
        if (_overBudgetVisible)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "rounded align-items-center ml-auto");
            builder.OpenElement(11, "h3");
            builder.AddAttribute(12, "class", "text-danger");
            builder.AddContent(13, (string)Loc["OverBudgetDanger"]);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.OpenComponent<MixChart>(14);
        builder.AddComponentReferenceCapture(15, value => _chart = (MixChart)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// The colour swatch and the label/amount column are emitted as siblings, so the surrounding
    /// row places them side by side.
    /// </summary>
    void RenderPanelValue(RenderTreeBuilder builder, string colorClass, string label, string value)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", colorClass);
        builder.CloseElement();
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "ml-1 d-flex flex-column");
        builder.OpenElement(4, "p");
        builder.AddContent(5, label);
        builder.CloseElement();
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "align-self-end mr-auto");
        builder.OpenRegion(8);
        RenderPanelAmount(builder, value);
        builder.CloseRegion();
        builder.CloseElement();
        builder.CloseElement();
    }

    void RenderPanelForecast(RenderTreeBuilder builder, string colorClass, string label, string value)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", colorClass);
        builder.CloseElement();
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "ml-1");
        builder.AddContent(4, label);
        builder.AddContent(5, (string)Loc["Hyphen"]);
        builder.AddMarkupContent(6, "<br />");
        builder.AddContent(7, (string)Loc["Forecast"]);
        builder.AddMarkupContent(8, "<br />");
        builder.OpenRegion(9);
        RenderPanelAmount(builder, value);
        builder.CloseRegion();
        builder.CloseElement();
    }

    /// <summary>
    /// The panel shows the raw "0.00" string without FormatAmount, followed by a space and the
    /// currency code. While loading, the currency is blanked along with the spinner.
    /// </summary>
    void RenderPanelAmount(RenderTreeBuilder builder, string value)
    {
        builder.OpenElement(0, "h3");
        builder.AddAttribute(1, "class", "d-inline");
        if (_isChartLoading)
        {
            builder.OpenComponent<Spinner>(2);
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(3, value);
        }
        builder.CloseElement();
        builder.AddMarkupContent(4, " ");
        builder.AddContent(5, _isChartLoading ? string.Empty : _currency);
    }

    /// <summary>
    /// Parses the stored string back to decimal and reformats it with group separators. For example
    /// "1234.50" becomes "1,234.50" under an en-US culture. Both Convert.ToDecimal and the earlier
    /// "0.00" formatting use the current culture, so the round trip matches. Null gives "0.00".
    /// </summary>
    static string FormatAmount(string value) => value != null ? Convert.ToDecimal(value).ToString("N2") : "0.00";

    /// <summary>
    /// Only the year, month and day of workDate are used. Null selections become empty: resource
    /// groups are sent as an array and subscriptions as one semicolon-joined string, so ["a","b"]
    /// becomes "a;b".
    /// </summary>
    public async Task BindChartData(DateTime workDate)
    {
        try
        {
            // The flag is raised before the fetch so spinners appear immediately. The finally
            // block lowers it even when the fetch or chart update throws.
            IsChartLoadingChanged(true);

            BurnRateDataUi burnRate = await AzureDashboardController.GetAzureBurnRateData(
                OrgItemId, 
                workDate.Year, 
                workDate.Month, 
                workDate.Day, 
                true, 
                SelectedResourceGroups ?? Array.Empty<string>(), 
                string.Join(";", SelectedSubscriptions ?? Array.Empty<string>()));
            // GetData must run before GetConfig because GetConfig reads _budgetValue and
            // _costForecastValue, which GetData has just written.
            var data = GetData(burnRate, workDate);
            var config = GetConfig(data);

            // Update chart
            await _chart.UpdateChart(null, config);
            await _chart.Render();
        }
        catch (Exception e)
        {
            // Any exception, including one from a null _chart, is handed to
            // ErrorHelper.ToastError. Fields already set by GetData keep their new values.
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            IsChartLoadingChanged(false);
        }
    }

    /// <summary>
    /// Writes every display field and returns two series lists. data[0] holds the area points for
    /// actuals and forecasts, and data[1] holds the flat budget line.
    /// </summary>
    object[] GetData(BurnRateDataUi burnRate, DateTime workDate)
    {
        // Latest values
        _costValue = (burnRate.MonthToDateValues?.LastOrDefault() ?? 0).ToString("0.00");
        _revenueValue = (burnRate.ExtCostMargins?.LastOrDefault() ?? 0).ToString("0.00");
        _marginValue = (burnRate.MonthToDateMargins?.LastOrDefault() ?? 0).ToString("0.00");
        _costForecastValue = (burnRate.ForecastValues?.LastOrDefault() ?? 0).ToString("0.00");
        _revenueForecastValue = (burnRate.ForecastExtCostMargins?.LastOrDefault() ?? 0).ToString("0.00");
        _marginForecastValue = (burnRate.ForecastMargins?.LastOrDefault() ?? 0).ToString("0.00");
        // OrgItemId 0 selects SystemwideLimit, matching the BudgetLabel rule.
        _budgetValue = OrgItemId != 0 ? burnRate.Budget.ToString("0.00") : burnRate.SystemwideLimit.ToString("0.00");
        _currency = burnRate.Currency;

        // Values
        _forecastVisible = true;
        // The warning shows when the budget is not at least the last forecast. For example, a
        // budget of 1000 and a final forecast of 1200 sets it true. A null ForecastValues makes
        // the lifted comparison false and this true, but that case fails the forecast test below,
        // which resets it to false.
        _overBudgetVisible = !((OrgItemId == 0 ? burnRate.SystemwideLimit : burnRate.Budget) >= burnRate.ForecastValues?.LastOrDefault());

        List<object> seriesData = new();
        List<object> seriesLine = new();

        // A year of 1 means BillingPeriodStartDate is unset, so the period falls back to the first
        // of workDate's month. endData is the day before the same date next month, e.g. a start of
        // Mar 15 gives Apr 14.
        DateTime startData = burnRate.BillingPeriodStartDate.Year == 1 ? new DateTime(workDate.Year, workDate.Month, 1) : burnRate.BillingPeriodStartDate;
        var endData = startData.AddMonths(1).AddDays(-1);

        // Month line
        seriesLine.Add(new { type = string.Empty, value = Math.Round(OrgItemId == 0 ? burnRate.SystemwideLimit : burnRate.Budget, 2), name = "Budget $" });
        // Month
        seriesData.Add(new { type = string.Empty, value = Math.Round(burnRate.MonthToDateValues?.FirstOrDefault() ?? 0, 2), name = "Cost $" });
        seriesData.Add(new { type = string.Empty, value = Math.Round(burnRate.ExtCostMargins?.FirstOrDefault() ?? 0, 2), name = "Revenue $" });
        seriesData.Add(new { type = string.Empty, value = Math.Round(burnRate.MonthToDateMargins?.FirstOrDefault() ?? 0, 2), name = "Margin $" });        

        // Walks every calendar day of the period but indexes the lists by date.Day. A day gets
        // actual points only when the list has more than Day elements. With 11 entries (indices
        // 0–10), days 1 through 10 are plotted.
        for (DateTime date = startData; date <= endData; date = date.AddDays(1))
        {
            if ((burnRate.MonthToDateValues?.Count() ?? 0) > date.Day)
            {
                seriesData.Add(new { type = date.ToShortMonthDayString(), value = Math.Round(burnRate.MonthToDateValues[date.Day], 2), name = "Cost $" });
                // Only MonthToDateValues' count is checked, so the revenue and margin lists must
                // be at least as long for these day indexes.
                seriesData.Add(new { type = date.ToShortMonthDayString(), value = Math.Round(burnRate.ExtCostMargins?[date.Day] ?? 0, 2), name = "Revenue $" });
                seriesData.Add(new { type = date.ToShortMonthDayString(), value = Math.Round(burnRate.MonthToDateMargins?[date.Day] ?? 0, 2), name = "Margin $" });
            }

            // Month line
            seriesLine.Add(new { type = date.ToShortMonthDayString(), value = Math.Round(OrgItemId == 0 ? burnRate.SystemwideLimit : burnRate.Budget, 2), name = "Budget $" });
        }

        // Forecast
        if (burnRate.MonthToDateValues?.Count() < endData.Day && (burnRate.ForecastValues?.Count() ?? 0) > 0)
        {
            // With more than two actual entries, the first forecast point is overwritten with the
            // last actual value so the forecast curve starts where the actual curve ends. This
            // mutates the burnRate lists in place, and the revenue and margin forecast lists must
            // be non-null here.
            if (burnRate.MonthToDateValues.Count() > 2) 
            {
                burnRate.ForecastValues[0] = burnRate.MonthToDateValues.Last();
                burnRate.ForecastExtCostMargins[0] = burnRate.ExtCostMargins.Last();
                burnRate.ForecastMargins[0] = burnRate.MonthToDateMargins.Last();
                if(burnRate.ForecastValues.Count() > 1)
                {
                    // The second forecast point moves halfway toward the first to smooth the join.
                    // For example, f0 100 and f1 140 gives 140 − 40/2 = 120.
                    burnRate.ForecastValues[1] = burnRate.ForecastValues[1] - ((burnRate.ForecastValues[1] - burnRate.ForecastValues[0]) / 2);
                    burnRate.ForecastExtCostMargins[1] = burnRate.ForecastExtCostMargins[1] - ((burnRate.ForecastExtCostMargins[1] - burnRate.ForecastExtCostMargins[0]) / 2);
                    burnRate.ForecastMargins[1] = burnRate.ForecastMargins[1] - ((burnRate.ForecastMargins[1] - burnRate.ForecastMargins[0]) / 2);
                }
            }
            // Forecast x labels start at startData plus today's day minus one, using
            // DateTime.Today rather than workDate. For example, on the 10th with a start of Mar 1,
            // the labels run Mar 10, Mar 11 and so on. The counter advances as AddRange enumerates
            // the Select, so it is reset before each series.
            int dayIncrement = DateTime.Today.Day -1;
            seriesData.AddRange(burnRate.ForecastValues.Select(value => new { type = startData.AddDays(dayIncrement++).ToShortMonthDayString(), value = Math.Round(value, 2), name = "Cost-forecast $" }));
            dayIncrement = DateTime.Today.Day -1;
            seriesData.AddRange(burnRate.ForecastExtCostMargins.Select(value => new { type = startData.AddDays(dayIncrement++).ToShortMonthDayString(), value = Math.Round(value, 2), name = "Revenue-forecast $" }));
            dayIncrement = DateTime.Today.Day -1;
            seriesData.AddRange(burnRate.ForecastMargins.Select(value => new { type = startData.AddDays(dayIncrement++).ToShortMonthDayString(), value = Math.Round(value, 2), name = "Margin-forecast $" }));            
        }
        else
        {
            // Without a usable forecast, the forecast rows and the over-budget warning are hidden
            // in both layouts.
            _forecastVisible = false;
            _overBudgetVisible = false;
        }

        // GetConfig relies on this order: index 0 holds the area points and index 1 holds the line
        // points.
        return new object[] { seriesData, seriesLine };
    }

    /// <summary>
    /// Builds a mixed-chart description with an area child, whose series are coloured by name from
    /// the six-colour palette, and a single-colour line child for the budget. Only the IsVw branch
    /// adds a y-axis cap.
    /// </summary>
    object GetConfig(object[] data)
    {
        if (ViewMode?.IsVw ?? false)
        {
            // Failed parses leave 0. The cap is 1.2 times the larger of budget and cost forecast,
            // e.g. budget 1000 and forecast 1500 give 1800. It is applied to both children so the
            // area and the line share one scale.
            _ = double.TryParse(_budgetValue, out double budget);
            _ = double.TryParse(_costForecastValue, out double foreCast);
            double max = Math.Max(budget, foreCast) * 1.2;

            return new
            {
                tooltip = new { shared = true },
                children = new object[]
                    {
                        new
                        {
                            type = "area",
                            options = new
                            {
                                data = data[0],
                                xField  = "type",
                                yField  = "value",
                                color = new [] {"#85D1EF", "#6F5EF9", "#5AD8A6" , "#FF9EC5", "#945FB9", "#FF9845" },
                                colorField = "name",
                                label = false,
                                line = true,
                                yAxis = new
                                {
                                    max = max
                                },
                                point = new
                                {
                                    label = new { text = true },
                                    style = new
                                    {
                                        fillOpacity = new[] { 0, 1 }
                                    }
                                }
                            }
                        },
                        new
                        {
                            type = "line",
                            options = new
                            {
                                data = data[1],
                                xField  = "type",
                                yField  = "value",
                                colorField = "name",
                                color = "#F6C022",
                                yAxis = new
                                {
                                    max = max
                                },
                                point = new
                                {
                                    label = new { text = "value" },
                                    style = new
                                    {
                                        fillOpacity = new[] { 0, 1 }
                                    }
                                }
                            }
                        }
                    }
            };
        }
        else
        {
            return
            new
            {
                tooltip = new { shared = true },
                children = new object[]
                {
                    new
                    {
                        // Same chart as above but without yAxis.max, so the axis range is left to
                        // the chart itself.
                        type = "area",
                        options = new
                        {
                            data = data[0],
                            xField  = "type",
                            yField  = "value",
                            color = new [] {"#85D1EF", "#6F5EF9", "#5AD8A6" , "#FF9EC5", "#945FB9", "#FF9845" },
                            colorField = "name",
                            label = false,
                            line = true,
                            point = new
                            {
                                label = new { text = true },
                                style = new
                                {
                                    fillOpacity = new[] { 0, 1 }
                                }
                            }
                        }
                    },
                    new
                    {
                        type = "line",
                        options = new
                        {
                            data = data[1],
                            xField  = "type",
                            yField  = "value",
                            colorField = "name",
                            color = "#F6C022",
                            point = new
                            {
                                label = new { text = "value" },
                                style = new
                                {
                                    fillOpacity = new[] { 0, 1 }
                                }
                            }
                        }
                    }
                },
            };
        }
    }

    /// <summary>
    /// StateHasChanged queues a re-render so spinners appear and disappear with the flag.
    /// BindChartData calls it before its first await and again in finally.
    /// </summary>
    void IsChartLoadingChanged(bool value)
    {
        _isChartLoading = value;
        StateHasChanged();
    }
}
