/*
 * Fetches an organization's Azure burn-rate data for a chosen date and draws it as a mixed area
 * and line chart. BindChartData is the entry point. It calls the dashboard controller with the
 * selected resource groups and subscriptions, and GetData turns the reply into two point series
 * while also storing formatted header values in fields. GetConfig then builds one of three chart
 * layouts from those series, and the chart is updated and rendered. GetConfig reads the budget and
 * forecast fields that GetData sets, so GetData must run first, and the loading flag is raised and
 * lowered around the whole fetch.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Chart;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Azure;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts;

public partial class AzureBurnRateChart
{
    /// <summary>
    /// Services supplied by dependency injection: JS runtime for error toasts, a localizer, and the
    /// controller that returns burn-rate data.
    /// </summary>
    [Inject] IJSRuntime JS { get; set; } = default!;
    [Inject] IStringLocalizer<AzureBurnRateChart> Loc { get; set; } = default!;
    [Inject] IAzureDashboardController AzureDashboardController { get; set; } = default!;

    /// <summary>
    /// Organization item passed straight to the controller call.
    /// </summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// A null value is sent as an empty array.
    /// </summary>
    [Parameter]
    public string[] SelectedResourceGroups { get; set; }

    /// <summary>
    /// Sent to the controller as one semicolon-joined string, for example ["a","b"] becomes "a;b";
    /// null becomes an empty string.
    /// </summary>
    [Parameter]
    public string[] SelectedSubscriptions { get; set; }

    /// <summary>
    /// When null, every layout falls back to a height of 400.
    /// </summary>
    [Parameter]
    public int? ChartHeight { get; set; }

    /// <summary>
    /// Modo simplificado: solo muestra la gráfica de área del coste acumulado con la línea de presupuesto
    /// </summary>
    [Parameter]
    public bool? SimpleMode { get; set; }

    [Parameter]
    public RenderFragment CurrencyIcon { get; set; }

    /// <summary>
    /// Si es true, muestra el coste acumulado del mes como valor principal en el encabezado de la gráfica de coste Azure
    /// </summary>
    [Parameter]
    public bool IsMonthToDateHighPriority { get; set; }

    /// <summary>
    /// When ViewMode.IsVw is true, that layout wins over SimpleMode.
    /// </summary>
    [CascadingParameter] ViewMode ViewMode { get; set; }

    /// <summary>
    /// Replaced by BindChartData so the view renders against the last date that was bound.
    /// </summary>
    private DateTime _workDate = DateTime.Now;
    /// <summary>
    /// Starts true so the view shows a loading state until the first bind completes.
    /// </summary>
    private bool _isChartLoading = true;
    /// <summary>
    /// Default symbol with a trailing non-breaking space; Trim removes it when the symbol is used
    /// in series labels.
    /// </summary>
    private string _currencySymbol = "$\u00A0";

    // Campos calculados previamente en el código C# (sin lógica en la vista Razor)
    private MixChart _chart;
    /// <summary>
    /// These fields are written only by GetData; a null reply leaves the previous values in place.
    /// </summary>
    private string _monthToDateValue;
    private string _forecastValue;
    private string _budgetValue;
    private double _budgetNumericValue;
    private double _forecastNumericValue;
    /// <summary>
    /// Cleared when the bound date is outside the current month or no forecast values exist.
    /// </summary>
    private bool _forecastVisible;
    private bool _overBudgetVisible;

    /// <summary>
    /// Does nothing until _chart has been assigned. LoadResources runs outside the try, so a
    /// failure there reaches the caller and the loading flag is not touched.
    /// </summary>
    public async Task BindChartData(DateTime workDate)
    {
        _workDate = workDate; // Guardar workDate para uso en render

        if (_chart is not null)
        {
            await _chart.LoadResources();
            try
            {
                // Raises the loading flag and re-renders before the remote call.
                IsChartLoadingChanged(true);
                BurnRateDataUi burnRate = await AzureDashboardController.GetAzureBurnRateData(OrgItemId,
                    workDate.Year,
                    workDate.Month,
                    workDate.Day,
                    false,
                    SelectedResourceGroups ?? [],
                    string.Join(";", SelectedSubscriptions ?? []));

                object[] dataChart = GetData(burnRate, workDate);
                object chartConfig = GetConfig(dataChart);
                // The new config replaces the chart's settings before Render draws it.
                await _chart.UpdateChart(null, chartConfig);
                await _chart.Render();
            }
            catch (ObjectDisposedException)
            {
                // Circuito desconectado: no mostrar error al usuario
            }
            catch (Exception exception)
            {
                // Any other failure is shown to the user as a toast.
                await ErrorHelper.ToastError(JS, exception);
            }
            finally
            {
                // Clears the loading flag on success, on error and on disconnect.
                IsChartLoadingChanged(false);
            }
        }
    }

    /// <summary>
    /// Formats with grouping and two decimals in the current culture, for example 1234.5 gives
    /// "1,234.50" under en-US and "1.234,50" under es-ES.
    /// </summary>
    private static string FormatValue(double value)
        => value.ToString("#,##0.00", CultureInfo.CurrentCulture);

    /// <summary>
    /// Returns [actual-plus-forecast points, budget points]. A null reply gives two empty lists.
    /// </summary>
    private object[] GetData(BurnRateDataUi burnRate, DateTime workDate)
    {
        if (burnRate is null)
        {
            return [new List<object>(), new List<object>()];
        }

        _currencySymbol = burnRate.Currency.ToCurrencySymbol();

        // The last entry of each list is the header figure; a null or empty list gives 0.
        double monthToDateValue = burnRate.MonthToDateValues?.LastOrDefault() ?? 0;
        double forecastValue = burnRate.ForecastValues?.LastOrDefault() ?? 0;
        double budgetValue = burnRate.Budget;

        // Pre-calcular valores formateados y bools para la vista Razor
        _monthToDateValue = FormatValue(monthToDateValue);
        _forecastValue = FormatValue(forecastValue);
        _budgetValue = FormatValue(budgetValue);
        _budgetNumericValue = budgetValue;
        _forecastNumericValue = forecastValue;
        _forecastVisible = true;
        // For example, budget 1000 and forecast 1200 sets the over-budget flag.
        _overBudgetVisible = budgetValue < forecastValue;

        List<object> monthToDataCostDailyValues = [];
        List<object> budgetDailyValues = [];

        // Year 1 means the start date was left at its default value, so the first day of the bound
        // month is used instead.
        DateTime startDate = burnRate.BillingPeriodStartDate.Year == 1
            ? new DateTime(workDate.Year, workDate.Month, 1)
            : burnRate.BillingPeriodStartDate;
        // Last day of a one-month period, for example a start of Mar 15 gives an end of Apr 14.
        DateTime endDate = startDate.AddMonths(1).AddDays(-1);

        // Offset from startDate of the last day that received an actual value, or -1 when none
        // did.
        int monthToDayIndex = -1;
        for (var date = startDate; date <= endDate; date = date.AddDays(1))
        {
            // Actual values are looked up by calendar day (Day - 1), not by offset from startDate.
            // A day gets a point only if the list has that many entries.
            if (burnRate.MonthToDateValues is not null && burnRate.MonthToDateValues.Count > date.Day - 1)
            {
                monthToDataCostDailyValues.Add(new
                {
                    date = date.ToShortMonthDayString(),
                    value = Math.Round(burnRate.MonthToDateValues[date.Day - 1], 2),
                    type = "Month-to-date " + _currencySymbol.Trim()
                });
                monthToDayIndex = (date - startDate).Days;
            }
            // One budget point for every day in the period, which makes a flat line.
            budgetDailyValues.Add(new
            {
                date = date.ToShortMonthDayString(),
                value = Math.Round(budgetValue, 2),
                type = "Budget " + _currencySymbol.Trim()
            });
        }

        // Datos proyectados
        // Solo mostrar la forecasted si estamos en el mes actual, para otra fecha es absurdo
        if (burnRate.ForecastValues?.Count > 0
            && workDate.Month == DateTime.Now.Month && workDate.Year == DateTime.Now.Year)
        {
            // Comenzar proyección desde el último valor real, sino calcular desde la fecha de trabajo
            DateTime forecastStartingDatePoint = monthToDayIndex >= 0
                ? startDate.AddDays(monthToDayIndex)
                : workDate;

            // Each forecast value is placed one day after the previous one and labelled as a
            // Forecast series.
            for (var i = 0; i < burnRate.ForecastValues.Count; i++)
            {
                DateTime forecastDate = forecastStartingDatePoint.AddDays(i);
                double forecasted = burnRate.ForecastValues[i];

                monthToDataCostDailyValues.Add(new
                {
                    date = forecastDate.ToShortMonthDayString(),
                    value = Math.Round(forecasted, 2),
                    type = "Forecast " + _currencySymbol.Trim()
                });
            }
        }
        else
        {
            // Hides the forecast and over-budget indicators; _forecastValue still holds the
            // formatted last forecast value.
            _forecastVisible = false;
            _overBudgetVisible = false;
        }

        return [monthToDataCostDailyValues, budgetDailyValues];
    }

    /// <summary>
    /// Checks the VW layout first, then simple mode, and otherwise returns the default layout.
    /// </summary>
    private object GetConfig(object[] data)
    {
        // Calcular el máximo del eje Y: máximo entre presupuesto y forecast + 20% de padding
        double maxCostosauthorizedValue = Math.Max(_budgetNumericValue, _forecastNumericValue);
        // For example, budget 1000 and forecast 1200 gives a y-axis maximum of 1440. When both are
        // 0 or less, the maximum is 100.
        double maxCostYAxis = maxCostosauthorizedValue > 0
            ? (maxCostosauthorizedValue) * 1.2
            : 100;

        if (ViewMode?.IsVw ?? false)
        {
            return new
            {
                height = ChartHeight ?? 400,
                tooltip = new { shared = true },
                plots = new object[] {
                    new {
                        // Draws only data[0]; the budget appears as an annotation line rather than
                        // as the data[1] series.
                        type = "area",
                        options = new {
                            data = data[0],
                            xField = "date",
                            yField = "value",
                            seriesField = "type",
                            isStack = false,
                            smooth = true,
                            color = new[] { "#6395F8", "#62DAAB" },
                            lineStyle = new { lineWidth = 2 },
                            areaStyle = new { fillOpacity = 0.3 },
                            yAxis = new {
                                min = 0,
                                max = maxCostYAxis,
                                grid = new { line = new { style = new { stroke = "#AAACBD", lineWidth = 1 } } }
                            },
                            point = new {
                                size = 6,
                                visible = true,
                                fill = true,
                                active = new { style = new { stroke = "#AAACBD", lineWidth = 1 } }
                            },
                            // Línea de presupuesto: línea horizontal recta usando y=constante
                            annotations = _budgetNumericValue > 0
                                ? new object[] {
                                    new {
                                        // Horizontal line from the minimum to the maximum x
                                        // position at the budget height, added only when the
                                        // budget is positive.
                                        type = "line",
                                        start = new object[] { "min", _budgetNumericValue },
                                        end = new object[] { "max", _budgetNumericValue },
                                        style = new { stroke = "#F6C022", lineWidth = 2, lineDash = new int[] { 0 } }
                                    }
                                }
                                : Array.Empty<object>()
                        }
                    }
                }
            };
        }

        if (SimpleMode is true)
        {
            return new
            {
                height = ChartHeight ?? 400,
                tooltip = new { shared = true },
                plots = new object[] {
                    new {
                        // Same series and budget annotation as the VW layout, but grid lines have
                        // zero width and points are hidden.
                        type = "area",
                        options = new {
                            data = data[0],
                            xField = "date",
                            yField = "value",
                            color = new[] { "#34E9B4", "#E1614F" },
                            seriesField = "type",
                            isStack = false,
                            smooth = true,
                            yAxis = new {
                                min = 0,
                                max = maxCostYAxis,
                                tickCount = 6,
                                grid = new { line = new { style = new { lineWidth = 0 } } }
                            },
                            point = new { size = 10, visible = false, fill = false, active = false },
                            annotations = _budgetNumericValue > 0
                                ? new object[] {
                                    new {
                                        type = "line",
                                        start = new object[] { "min", _budgetNumericValue },
                                        end = new object[] { "max", _budgetNumericValue },
                                        style = new { stroke = "#F6C022", lineWidth = 2, lineDash = new int[] { 0 } }
                                    }
                                }
                                : Array.Empty<object>()
                        }
                    }
                }
            };
        }

        // Default layout: an area plot of actual and forecast values plus a separate line plot of
        // data[1] for the budget. The yAxis maximum from above is not applied here. The meta
        // settings share the value scale between the two plots and stretch dates across the full
        // axis.
        return new
        {
            height = ChartHeight ?? 400,
            tooltip = new { shared = true },
            plots = new object[] {
                new {
                    type = "area",
                    options = new {
                        data = data[0],
                        xField = "date",
                        yField = "value",
                        color = new[] { "#6395F9", "#E1614F" },
                        seriesField = "type",
                        isStack = false,
                        smooth = true,
                        meta = new {
                            value = new { sync = true },
                            date = new { range = new[] { 0, 1 } }
                        }
                    }
                },

                new {
                    type = "line",
                    options = new {
                        data = data[1],
                        xField = "date",
                        yField = "value",
                        seriesField = "type",
                        color = "#F6C022",
                        meta = new {
                            value = new { sync = "value" },
                            date = new { range = new[] { 0, 1 } }
                        }
                    }
                }
            }
        };
    }

    /// <summary>
    /// Calls StateHasChanged so the view shows the new flag at once, including in the middle of the
    /// async bind.
    /// </summary>
    private void IsChartLoadingChanged(bool value)
    {
        _isChartLoading = value;
        StateHasChanged();
    }
}
