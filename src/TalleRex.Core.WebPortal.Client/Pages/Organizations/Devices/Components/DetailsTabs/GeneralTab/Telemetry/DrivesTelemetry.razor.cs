/*
 * Renders one disk usage chart per drive for a device over a chosen telemetry period. On first
 * initialization it loads the weekly period, and choosing another period in the dropdown reruns
 * the same load. Loaded entries are deduplicated by date, sorted and pivoted into series keyed by
 * drive name. Rendering shows a spinner while loading, and a localized message when loading ended
 * without series, such as with no device id or after an error.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;

public class DrivesTelemetry : ComponentBase
{
    [Inject] public IDevicesController DevicesController { get; set; } = null!;
    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Parameter] public int? DeviceId { get; set; }
    [Parameter] public TelemetryInfoUi[]? PreloadedData { get; set; }
    private List<DriveSeries>? _series;
    private TelemetryPeriod? _selectedTelemetry;
    private bool _isLoading;

    /// <summary>
    /// Points and Dates are parallel arrays with one slot per entry; TotalMb comes from the
    /// earliest entry naming the drive, LatestUsed from the last one.
    /// </summary>
    private record DriveSeries(string Name, double[] Points, DateTime[] Dates, decimal TotalMb, decimal LatestUsed);

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await TelemetryPeriodChanged(TelemetryPeriod.Weekly);
    }

    private async Task TelemetryPeriodChanged(TelemetryPeriod? period)
    {
        // Clearing the series and raising the loading flag first makes the render show the spinner
        // instead of stale charts; the finally block lowers the flag even on the early return for
        // a missing device id.
        _series = null;
        _selectedTelemetry = period;
        _isLoading = true;
        try
        {
            if (DeviceId == null) return;

            // Preloaded data stands in only for the weekly period; any other period, or weekly
            // without preloaded data, goes to the controller.
            var data = period == TelemetryPeriod.Weekly && PreloadedData != null
                ? PreloadedData
                : await DevicesController.GetTelemetry(DeviceId.Value, period);

            // Entries sharing a timestamp collapse to the first in input order, e.g. entries at
            // 10:00, 10:00 and 09:00 become two, ordered 09:00 then 10:00.
            var ordered = data.GroupBy(o => o.Date, (o, x) => x.First()).OrderBy(x => x.Date).ToArray();
            var dates = ordered.Select(x => x.Date.ToLocalTime()).ToArray();

            // drive names from the first telemetry entry that has drives
            var firstWithDrives = ordered.FirstOrDefault(x => x.Drive != null);
            // Names come only from that one entry, so a drive that first appears in a later entry
            // gets no series.
            var driveNames = firstWithDrives?.Drive?.Select(d => d.Name).OrderBy(n => n).ToArray()
                             ?? Array.Empty<string>();

            _series = driveNames.Select(name =>
            {
                // An entry without the drive contributes 0, keeping points aligned with dates.
                var points = ordered.Select(x =>
                    (double)(x.Drive?.FirstOrDefault(d => d.Name == name)?.InUseMb ?? 0)).ToArray();
                var total = ordered.SelectMany(x => x.Drive ?? []).FirstOrDefault(d => d.Name == name);
                var latest = ordered.SelectMany(x => x.Drive ?? []).LastOrDefault(d => d.Name == name);
                return new DriveSeries(name, points, dates,
                    total?.TotalMb ?? 0, latest?.InUseMb ?? 0);
            }).ToList();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// For example 1536 MB gives 1.5 GB, with the current culture's decimal separator.
    /// </summary>
    private static string FormatGb(decimal mb) => $"{mb / 1024m:F1} GB";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelemetryDropDown>(0);
        builder.AddComponentParameter(1, "SelectedTelemetryPeriodChanged",
            EventCallback.Factory.Create<TelemetryPeriod?>(this, TelemetryPeriodChanged));
        builder.AddComponentParameter(2, "SelectedTelemetryPeriod", _selectedTelemetry);
        builder.CloseComponent();

        if (_series != null && !_isLoading)
        {
            foreach (var series in _series)
            {
                builder.OpenComponent<TelemetryDetailChart>(3);
                builder.AddComponentParameter(4, "Title", series.Name);
                builder.AddComponentParameter(5, "ValueLabel", FormatGb(series.LatestUsed) + " / " + FormatGb(series.TotalMb));
                builder.AddComponentParameter(6, "Points", series.Points);
                builder.AddComponentParameter(7, "Dates", series.Dates);
                builder.AddComponentParameter(8, "Color", "#F6C022");
                // Colons and backslashes are stripped so the drive name can serve as a
                // gradient element id.
                builder.AddComponentParameter(9, "GradId", "drive_" + series.Name.Replace(":", "").Replace("\\", ""));
                // Chart values are converted back to decimal so tick labels match the GB format of
                // the value label.
                builder.AddComponentParameter(10, "Formatter", new Func<double, string>(v => FormatGb((decimal)v)));
                builder.CloseComponent();
            }
        }
        else
        {
            if (_isLoading)
            {
                builder.OpenComponent<Spinner>(11);
                builder.CloseComponent();
                // Returning here keeps the no-info message from appearing under the spinner.
                return;
            }

            builder.OpenElement(12, "p");
            builder.AddContent(14, LocalizationHelper.Localize<DrivesTelemetry>(this, "NoInfo", null));
            builder.CloseElement();
        }
    }
}
