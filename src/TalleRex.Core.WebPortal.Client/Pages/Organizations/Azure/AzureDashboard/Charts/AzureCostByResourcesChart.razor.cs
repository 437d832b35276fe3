/*
 * Shows a pie chart of Azure cost split by resource inside a panel, with a total-cost header, a
 * last-data label and a clickable legend. On initialization the component only fetches the
 * last-data timestamp. Chart data arrives when BindChartData is called with a work date, and only
 * after a render has captured the PieChart reference. Each fetch stores the returned datasets: the
 * legend gets the whole list and the chart draws one layer of it. Picking a legend entry calls
 * RebindChartData, which fetches again for the same work date at a deeper layer.
 */
using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts.Legends;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Azure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts;

public class AzureCostByResourcesChart : ComponentBase
{
    /// <summary>
    /// Set by the reference capture during rendering and null until the first render, so
    /// BindChartData does nothing before that.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.Chart.PieChart _chart;
    /// <summary>
    /// Every dataset layer from the last fetch, passed to the legend in full; set to null when a
    /// fetch returns no items.
    /// </summary>
    private List<ResourcesDatasetChartUi> _datasets;
    private string _totalCost;
    private string _dimension;
    private string _lastData;
    private bool _displayNoData;
    /// <summary>
    /// Work date of the last bind, reused by RebindChartData so legend drill-downs stay on the same
    /// day.
    /// </summary>
    private DateTime _workDate;

    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter]
    public string[] SelectedResourceGroups { get; set; }
    [Parameter]
    public string[] SelectedSubscriptions { get; set; }
    [Parameter]
    public bool IsSystemLevelMode { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }
    [Inject]
    private IStringLocalizer<AzureCostByResourcesChart> Loc { get; set; }
    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; }

    /// <summary>
    /// Switches the total-cost heading between a spinner and the formatted total.
    /// </summary>
    public bool _isChartLoading { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each position has its own constant sequence number so Blazor's diffing can match nodes
        // across renders, and the two branches of each conditional use different numbers.
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Panel>(0);
        builder.AddComponentParameter(1, "Title", (string)Loc["Title"]);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "col-sm-12 row mb-2 pr-0");
            content.AddMarkupContent(5, "<div class=\"bg-primary-100 rounded px-1\"></div>\r\n        ");
            content.OpenElement(6, "div");
            content.AddAttribute(7, "class", "ml-2");
            content.AddContent(8, (string)Loc["TotalCost"]);
            content.AddMarkupContent(9, "\r\n            <br>\r\n            ");
            content.OpenElement(10, "h3");
            content.AddAttribute(11, "class", "d-inline");
            if (_isChartLoading)
            {
                content.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(12);
                content.AddComponentParameter(13, "DisplayLabel", true);
                content.CloseComponent();
            }
            else
            {
                content.AddContent(14, _totalCost);
            }
            content.CloseElement();
            content.AddMarkupContent(15, "\r\n        ");
            content.AddContent(16, _dimension);
            content.CloseElement();
            content.AddMarkupContent(17, "\r\n        ");
            content.OpenElement(18, "div");
            content.AddAttribute(19, "class", "ml-auto");
            content.AddContent(20, _lastData);
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(21, "    \r\n    ");
            content.OpenElement(22, "div");
            content.AddAttribute(23, "class", "col-sm-12 row px-0");
            content.OpenElement(24, "div");
            content.AddAttribute(25, "class", "col-sm-6");
            // The no-data text appears above the legend, which is still rendered, with a null
            // dataset list in that case.
            if (_displayNoData)
            {
                content.AddContent(26, (string)Loc["NoData"]);
            }
            content.OpenComponent<AzureCostByResourcesLegend>(27);
            content.AddComponentParameter(28, "Datasets", _datasets);
            content.AddComponentParameter(29, "OnResourceChanged", EventCallback.Factory.Create<string>(this, RebindChartData));
            content.CloseComponent();
            content.CloseElement();
            content.AddMarkupContent(30, "\r\n        ");
            content.OpenElement(31, "div");
            content.AddAttribute(32, "class", "col-sm-6 px-md-0");
            content.OpenComponent<TalleRex.Core.WebPortal.Components.Chart.PieChart>(33);
            // Stores the PieChart instance in _chart once it exists; BindChartData checks _chart
            // for null.
            content.AddComponentReferenceCapture(34, value => _chart = (TalleRex.Core.WebPortal.Components.Chart.PieChart)value);
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Only the last-data label is loaded here; the chart stays empty until BindChartData runs.
        await GetLastDataRecord();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// dsLayer picks which dataset in the response the chart draws, while resourceCategory and
    /// resourceGroup narrow the query; RebindChartData passes 1 with a category, or 2 with a
    /// category and a group.
    /// </summary>
    public async Task BindChartData(DateTime workDate, int dsLayer = 0, string resourceCategory = "", string resourceGroup = "")
    {
        try
        {
            if (_chart != null)
            {
                // The flag is raised before the awaited fetch so the spinner shows while it runs.
                IsChartLoadingChanged(true);

                _workDate = workDate;
                // Null selections are sent as empty; subscriptions go as one semicolon-joined
                // string, while resource groups go as an array.
                var data = await AzureDashboardController.GetAzureCostByResourcesData(
                    OrgItemId,
                    _workDate.Year,
                    _workDate.Month,
                    _workDate.Day,
                    resourceCategory,
                    resourceGroup,
                    IsSystemLevelMode,
                    SelectedResourceGroups ?? [],
                    string.Join(";", SelectedSubscriptions ?? [])
                );

                // Null and empty Items both take the no-data branch. The total is the sum of item
                // values shown with two decimals, so values 12.3 and 7.5 give "19.80".
                if (data.Items?.Count > 0)
                {
                    _datasets = data.Datasets;
                    var datasetsChart = GetData(data.Datasets, dsLayer);
                    var config = GetConfig(data.Datasets, dsLayer);
                    _totalCost = data.Items.Sum(i => i.Value).ToString("0.00");
                    _displayNoData = false;
                    _dimension = data.Dimension;

                    await _chart.UpdateChart(config, null, null, null, false, datasetsChart);
                    await _chart.Render();
                }
                else
                {
                    _totalCost = "0.00";
                    _datasets = null;
                    _displayNoData = true;
                    _dimension = data.Dimension;

                    // The chart is given an empty config and no points, so it does not keep
                    // showing the previous data.
                    await _chart.UpdateChart(new PieConfig(), null, null, null, false, Array.Empty<object>());
                    await _chart.Render();
                }
            }
        }
        catch (ObjectDisposedException) { }
        catch (Exception ex)
        {
            // ObjectDisposedException is swallowed without a message. Any other failure is shown
            // as a toast, and the finally block still clears the loading flag.
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            IsChartLoadingChanged(false);
        }
    }

    private async Task RebindChartData(string groups)
    {
        // The separator is a semicolon followed by a space. "Compute; rg-web" gives layer 2 with
        // category Compute and group rg-web, "Compute" gives layer 1, and an empty string gives
        // layer 0 with no filters.
        var splitted = groups.Split(["; "], StringSplitOptions.RemoveEmptyEntries);

        await BindChartData(
            _workDate,
            splitted.Length == 1 ? 1 : (splitted.Length > 1 ? 2 : 0),
            splitted.Length > 0 ? splitted[0] : string.Empty,
            splitted.Length > 1 ? splitted[1] : string.Empty
        );
    }

    private async Task GetLastDataRecord()
    {
        var data = await AzureDashboardController.GetAzureUtilizationLastTimeRecords(OrgItemId);
        // data is nullable; when it has no value the label is empty.
        _lastData = data.HasValue ? $"Last data: {data}" : string.Empty;
    }

    /// <summary>
    /// dsLayer must index an existing dataset, because the palette comes from that layer's
    /// backgroundColor. Labels are visible but have a zero font size. The built-in legend is off,
    /// and the separate legend component is rendered beside the chart instead.
    /// </summary>
    private PieConfig GetConfig(List<ResourcesDatasetChartUi> datasets, int dsLayer)
    {
        return new PieConfig
        {
            AutoFit = true,
            Radius = 1,
            AngleField = "value",
            ColorField = "type",
            Label = new PieLabelConfig
            {
                Visible = true,
                Type = "inner",
                Style = new TextStyle
                {
                    FontSize = 0
                }
            },
            Legend = new Legend
            {
                Visible = false,
                Position = "bottom"
            },
            Interactions =
                [
                    new Interaction { Type = "element-active" }
                ],
            Color = datasets[dsLayer].backgroundColor
        };
    }

    /// <summary>
    /// Pairs each label with the value at the same index into objects whose type and value
    /// properties match ColorField and AngleField in GetConfig. The data list needs at least as
    /// many entries as labels, and any extra entries are ignored.
    /// </summary>
    private object[] GetData(List<ResourcesDatasetChartUi> datasets, int dsLayer)
    {
        var result = new List<object>();
        var labels = datasets[dsLayer].Labels.ToList();
        var data = datasets[dsLayer].data.ToList();

        for (int i = 0; i < labels.Count(); i++)
        {
            result.Add(new
            {
                type = labels[i],
                value = data[i]
            });
        }

        return result.ToArray();
    }

    /// <summary>
    /// StateHasChanged re-renders mid-method, so the spinner can appear and disappear around the
    /// awaited fetch rather than only when the handler finishes.
    /// </summary>
    private void IsChartLoadingChanged(bool value)
    {
        _isChartLoading = value;
        StateHasChanged();
    }
}
