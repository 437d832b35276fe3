/*
 * Shows a device's GPU usage over a selectable period as a chart, with a period drop-down above
 * it. The component loads the last 7 days when it first starts, and again whenever the drop-down
 * reports a new period. The loaded records are reduced to one per date, sorted, and turned into
 * two parallel arrays: dates and average GPU usage. While a load is running, a spinner is shown;
 * if no points result, a "NoInfo" message is shown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry
{
    public class GpuTelemetry : ComponentBase
    {
        [Inject] public IDevicesController DevicesController { get; set; }
        [Inject] public IJSRuntime Js { get; set; }

        /// <summary>
        /// With no device id, no data is fetched, so the component ends up showing the "NoInfo"
        /// message.
        /// </summary>
        [Parameter] public int? DeviceId { get; set; }
        /// <summary>
        /// Used in place of a server call only when the period is Last7Days, so the first render
        /// needs no request when the parent already holds that data.
        /// </summary>
        [Parameter] public TelemetryInfoUi[] PreloadedData { get; set; }


        /// <summary>
        /// These two arrays line up by index, with one entry per distinct date. They are null, not
        /// empty, when there is nothing to draw.
        /// </summary>
        private double[] _points;
        private DateTime[] _dates;

        private TelemetryPeriod? _selectedTelemetry;

        private bool _isLoading;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await TelemetryPeriodChanged(TelemetryPeriod.Last7Days);
        }

        async Task TelemetryPeriodChanged(TelemetryPeriod? telemetryPeriod)
        {
            // The old series is cleared first, so that after a failed or empty load the chart for
            // the previous period is not shown again.
            _points = null;
            _dates = null;
            _selectedTelemetry = telemetryPeriod;
            _isLoading = true;
            try
            {
                if (DeviceId != null)
                {
                    var data = (telemetryPeriod == TelemetryPeriod.Last7Days && PreloadedData != null)
                        ? PreloadedData
                        : await DevicesController.GetTelemetry(DeviceId.Value, telemetryPeriod);
                    // Records that share a date are reduced to the first one seen, then sorted, so
                    // the chart gets strictly increasing dates.
                    data = data.GroupBy(o => o.Date).Select(x => x.First()).OrderBy(x => x.Date).ToArray();
                    if (data.Length > 0)
                    {
                        _dates = data.Select(x => x.Date).ToArray();
                        // Each point is the mean UsagePercent of that record's GPUs, rounded to
                        // one decimal, or 0 when it lists none; for example, GPUs at 40 and 55
                        // give 47.5.
                        _points = data.Select(x =>
                            Math.Round(x.Gpu != null && x.Gpu.Length > 0 ? (double)x.Gpu.Average(g => g.UsagePercent) : 0, 1)).ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is caught here, so _isLoading is always reset below and the
                // message replaces the spinner.
                await ErrorHelper.ToastError(Js, e);
            }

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
                builder.AddComponentParameter(4, "Title", LocalizationHelper.Localize(this, "Gpu"));
                // The headline value is the newest point, because the series is sorted by date. It
                // is formatted with the current culture.
                builder.AddComponentParameter(5, "ValueLabel", $"{_points.LastOrDefault():F1}%");
                builder.AddComponentParameter(6, "Points", _points);
                builder.AddComponentParameter(7, "Dates", _dates);
                builder.AddComponentParameter(8, "Color", "#E05BF0");
                builder.AddComponentParameter(9, "GradId", "gpu_total");
                builder.AddComponentParameter(10, "YAlias", "percent");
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
            builder.AddContent(13, LocalizationHelper.Localize(this, "NoInfo"));
            builder.CloseElement();
        }
    }
}
