/*
 * Shows a disk queue length chart for one device, with a dropdown for picking the telemetry
 * period. Loading starts with the Day period on init, and each dropdown change reruns the same
 * load through an event callback. A load fetches telemetry, drops entries with duplicate dates,
 * sorts the rest by date and averages each entry's queue lengths into one point. The render shows
 * the chart, a spinner or a no-info message, chosen by the loaded series and the loading flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;

public class DiskQueueTelemetry : ComponentBase
{
    [Inject]
    public IDevicesController DevicesController { get; set; }
    [Inject]
    public IJSRuntime Js { get; set; }

    [Parameter]
    public int? DeviceId { get; set; }
    [Parameter]
    public TelemetryInfoUi[] PreloadedData { get; set; }

    double[] _points;
    DateTime[] _dates;
    TelemetryPeriod? _selectedTelemetry;
    bool _isLoading = false;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await TelemetryPeriodChanged(TelemetryPeriod.Day);
    }

    async Task TelemetryPeriodChanged(TelemetryPeriod? telemetryPeriod)
    {
        // Clearing the series first means an empty, failed or device-less load shows the no-info
        // message instead of the previous period's chart.
        _points = null;
        _dates = null;
        _selectedTelemetry = telemetryPeriod;
        _isLoading = true;
        try
        {
            if (DeviceId.HasValue)
            {
                // Preloaded data is used only for the Day period and only when it is non-null.
                // Every other period calls the controller.
                var data = telemetryPeriod == TelemetryPeriod.Day && PreloadedData != null ? PreloadedData : await DevicesController.GetTelemetry(DeviceId.Value, telemetryPeriod);
                // Grouping by date keeps only the first entry for each timestamp, so the chart
                // gets unique dates in ascending order.
                TelemetryInfoUi[] ordered = data.GroupBy(o => o.Date).Select(x => x.First()).OrderBy(x => x.Date).ToArray();
                if (ordered.Length > 0)
                {
                    _dates = ordered.Select(x => x.Date).ToArray();
                    // For example, queue lengths 1.234 and 2.0 average to 1.617 and round to 1.62.
                    // An entry with no queue data plots as 0.
                    _points = ordered.Select(x => Math.Round(x.DiskQueue != null && x.DiskQueue.Length > 0 ? (double)x.DiskQueue.Average(d => d.AvgQueueLength) : 0, 2)).ToArray();
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // This also runs after a caught error, so the spinner never stays up after a failed load.
        _isLoading = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelemetryDropDown>(0);
        builder.AddComponentParameter(1, "SelectedTelemetryPeriodChanged", EventCallback.Factory.Create<TelemetryPeriod?>(this, TelemetryPeriodChanged));
        builder.AddComponentParameter(2, "SelectedTelemetryPeriod", _selectedTelemetry);
        builder.CloseComponent();
        if (_points != null && !_isLoading)
        {
            builder.OpenComponent<TelemetryDetailChart>(3);
            builder.AddComponentParameter(4, "Title", LocalizationHelper.Localize(this, "DiskQueueLength", null));
            // The points are in ascending date order, so the label shows the most recent value.
            builder.AddComponentParameter(5, "ValueLabel", $"{_points.LastOrDefault():F2}");
            builder.AddComponentParameter(6, "Points", _points);
            builder.AddComponentParameter(7, "Dates", _dates);
            builder.AddComponentParameter(8, "Color", "#FF6384");
            builder.AddComponentParameter(9, "GradId", "disk_queue");
            builder.AddComponentParameter(10, "YAlias", "avg length");
            builder.CloseComponent();
            return;
        }
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(11);
            builder.CloseComponent();
            return;
        }
        builder.OpenElement(12, "p");
        builder.AddContent(13, LocalizationHelper.Localize(this, "NoInfo", null));
        builder.CloseElement();
    }
}
