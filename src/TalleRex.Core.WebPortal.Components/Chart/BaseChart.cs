using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;
using System.Linq;
using TalleRex.Core.WebPortal.Components.Common;

namespace TalleRex.Core.WebPortal.Components.Chart;

/// <summary>
/// This class is the base for all G2Plots and it encupsulates all of the shared mechanics required by things such as local resource loading.
/// </summary>
/// <typeparam name="TChartConfig"></typeparam>
public class BaseChart<TChartConfig> : ChartComponentBase<TChartConfig> where TChartConfig : class, new()
{
    // Flags to track resource loading state
    private bool _isResourcesLoading;
    private bool _isResourcesLoaded;
    /// <summary>
    /// Data reference from the first render. Later parameter sets are compared against it by
    /// reference only.
    /// </summary>
    private object _previousData;
    private bool _isFirstRenderDone;

    // Common parameters used by all charts

    [Inject]
    private CommonJS CommonJs
    {
        get; set;
    }

    [Parameter]
    public string Class
    {
        get; set;
    }

    /// <summary>
    /// The BaseChart is the parent for all charting features in the BRILALIN Control system. 
    /// This creates a basis for all of the shared methods including local resource loading.
    /// </summary>
    /// <param name="chartType"></param>
    protected BaseChart(string chartType) : this(chartType, false) { }

    /// <summary>
    /// Not all Charts will respond to empty data.  In situations where the use of NoDataRender can be used, 
    /// this provides the option to ignore errors caused by attempts to use chart methods without data.
    /// </summary>
    /// <param name="chartType"></param>
    /// <param name="isNoDataRender">Set to true for DataLabels.</param>
    protected BaseChart(string chartType, bool isNoDataRender) : base(chartType, isNoDataRender) { }

    /// <summary>
    /// OnAfterRenderAsync controls display.  Note that this method preceedes the ChangeData method which 
    /// must be used with any work that seeks to update a chart or change the displayed data.
    /// </summary>
    /// <param name="firstRender"></param>
    /// <returns></returns>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Scripts must be present before the base render creates the chart.
        if (firstRender && !_isResourcesLoading)
        {
            await LoadResources();
        }

        await base.OnAfterRenderAsync(firstRender);

        // Store watch for changes in parameters
        if (firstRender)
        {
            // Set only after the first render, so changes before then are not pushed through
            // ChangeData.
            _previousData = Data;
            _isFirstRenderDone = true;
        }
    }

    /// <summary>
    /// Updates the chart data when a new data instance has been passed to the chart.
    /// </summary>
    /// <returns></returns>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Check if data has changed and update if needed
        if (_isFirstRenderDone && Data != null)
        {
            // Mutating the same collection in place is not detected. A new instance must be
            // passed.
            if (!object.ReferenceEquals(_previousData, Data))
            {
                _previousData = Data;
                await ChangeData(Data);
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        ArgumentNullException.ThrowIfNull(builder);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Class);
        // The base chart draws into this element through Ref.
        builder.AddElementReferenceCapture(2, value => Ref = value);
        builder.CloseElement();
    }

    /// <summary>
    /// Loads a stored copy of the JS from the server. This enables the charts to function entirely offline.
    /// </summary>
    /// <returns></returns>
    public async Task LoadResources()
    {
        // Runs once per component instance, and each new chart imports again.
        if (!_isResourcesLoaded)
        {
            try

            {
                _isResourcesLoading = true;

                // Load resources in correct order with proper dependencies
                await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/g2plot/g2plot.min.js");
                await CommonJs.ImportJs("_content/AntDesign.Charts/ant-design-charts-blazor.js", "AntDesignCharts");
            }
            finally
            {
                // Marked loaded even when an import throws, so failed loads are not retried.
                _isResourcesLoading = false;
                _isResourcesLoaded = true;
            }
        }
    }
}
