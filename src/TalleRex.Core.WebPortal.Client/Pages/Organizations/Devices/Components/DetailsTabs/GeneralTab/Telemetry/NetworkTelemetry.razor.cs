/*
 * Loads a device's network telemetry for a chosen period and turns it into receive and send series
 * for each interface. On initialization the last-hour period is loaded. That period reuses
 * preloaded samples when they are given, and any other period is fetched through the devices
 * controller. Samples are deduplicated by timestamp and sorted, then each interface name gets
 * point arrays aligned to one shared date axis. FormatKbps renders rates as display text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry
{
    public partial class NetworkTelemetry
    {
        [Inject] public IDevicesController DevicesController { get; set; }
        [Inject] public IJSRuntime Js { get; set; }

        [Parameter] public int? DeviceId { get; set; }
        [Parameter] public TelemetryInfoUi[]? PreloadedData { get; set; }

        /// <summary>
        /// Null while loading or when no device id is set; otherwise it holds one entry per
        /// interface name.
        /// </summary>
        private List<NetworkSeries>? _series;
        private TelemetryPeriod? _selectedTelemetry;
        private bool _isLoading;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await TelemetryPeriodChanged(TelemetryPeriod.LastHour);
        }

        private async Task TelemetryPeriodChanged(TelemetryPeriod? period)
        {
            // State is reset before fetching so the previous period's series are not shown while
            // loading; if DeviceId is null the series stay null.
            _series = null;
            _selectedTelemetry = period;
            _isLoading = true;
            try
            {
                if (DeviceId.HasValue)
                {
                    // Preloaded samples only stand in for the last-hour period; every other period
                    // goes to the controller.
                    var data = period == TelemetryPeriod.LastHour && PreloadedData is not null
                        ? PreloadedData
                        : await DevicesController.GetTelemetry(DeviceId.Value, period);
                    // Keeps the first sample for each timestamp and sorts by date ascending, so
                    // the dates array and every point array share the same indexes.
                    var ordered = data
                        .GroupBy(o => o.Date).Select(x => x.First())
                        .OrderBy(x => x.Date).ToArray();
                    var dates = ordered.Select(x => x.Date.ToLocalTime()).ToArray();

                    // Each non-null interface name appears once, in alphabetical order, which
                    // fixes the order of the series.
                    var networkNames = ordered
                        .SelectMany(x => x.Network ?? [])
                        .Select(n => n.Name)
                        .Where(n => n is not null)
                        .Distinct()
                        .OrderBy(n => n)
                        .ToArray();

                    _series = networkNames.Select(name =>
                    {
                        // A sample lacking this interface yields 0, so the point arrays stay as
                        // long as the dates array; rates are divided by 1024 from bytes per
                        // second.
                        var rx = ordered.Select(x => (double)((x.Network?.FirstOrDefault(n => n.Name == name)?.ReceivedBytesPerSec ?? 0) / 1024)).ToArray();
                        var tx = ordered.Select(x => (double)((x.Network?.FirstOrDefault(n => n.Name == name)?.SentBytesPerSec ?? 0) / 1024)).ToArray();
                        // Takes the reading from the most recent sample that contains this
                        // interface, so a gap in the final sample does not show as zero.
                        var latest = ordered.LastOrDefault(x => x.Network?.Any(n => n.Name == name) == true)?.Network?.FirstOrDefault(n => n.Name == name);
                        return new NetworkSeries(
                            Name: name,
                            RxPoints: rx,
                            TxPoints: tx,
                            Dates: dates,
                            LatestRx: (latest?.ReceivedBytesPerSec ?? 0) / 1024,
                            LatestTx: (latest?.SentBytesPerSec ?? 0) / 1024);
                    }).ToList();
                }
            }
            catch (Exception exception)
            {
                // Errors appear as a toast, and the loading flag is still cleared below.
                await ErrorHelper.ToastError(Js, exception);
            }
            _isLoading = false;
        }

        private record NetworkSeries(
            string Name,
            double[] RxPoints,
            double[] TxPoints,
            DateTime[] Dates,
            decimal LatestRx,
            decimal LatestTx);

        /// <summary>
        /// Example: 1536 gives "1.5 MB/s" and 512 gives "512 KB/s".
        /// </summary>
        private static string FormatKbps(decimal kbps)
            => kbps >= 1024 ? $"{kbps / 1024:F1} MB/s" : $"{kbps:F0} KB/s";
    }
}
