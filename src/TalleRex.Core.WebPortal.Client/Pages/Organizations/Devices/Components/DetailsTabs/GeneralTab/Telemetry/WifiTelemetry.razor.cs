/*
 * Loads a device's Wi-Fi signal-quality telemetry for a selected period and turns it into parallel
 * date and value arrays. Initialization selects the Day period, and for Day the parent's preloaded
 * readings are used in place of a controller call. Readings are reduced to one per date, sorted by
 * date, and rounded, with a missing Wi-Fi signal counted as 0. Failures are shown as an error
 * toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;

public partial class WifiTelemetry : ComponentBase
{
    /// <summary>
    /// Index-aligned with _dates, and null while loading or when no readings exist.
    /// </summary>
    private double[] _points;
    private DateTime[] _dates;
    private TelemetryPeriod? _selectedTelemetry;
    private bool _isLoading = false;

    [Inject] public IDevicesController DevicesController { get; set; }
    [Inject] public IJSRuntime Js { get; set; }

    [Parameter] public int? DeviceId { get; set; }
    [Parameter] public TelemetryInfoUi[]? PreloadedData { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await TelemetryPeriodChanged(TelemetryPeriod.Day);
    }

    private async Task TelemetryPeriodChanged(TelemetryPeriod? telemetryPeriod)
    {
        // Cleared first so the previous period's series is not shown while the new one loads.
        _points = null;
        _dates = null;
        _selectedTelemetry = telemetryPeriod;
        _isLoading = true;
        try
        {
            if (DeviceId.HasValue)
            {
                TelemetryInfoUi[]? data;
                if (telemetryPeriod == TelemetryPeriod.Day && PreloadedData != null)
                {
                    data = PreloadedData;
                }
                else
                {
                    data = await DevicesController.GetTelemetry(DeviceId.Value, telemetryPeriod);
                }
                // Keeps the first reading for each repeated date, so two readings at 10:00 yield
                // one point.
                var telemetryInfoUis = data.GroupBy(o => o.Date)
                    .Select(x => x.First())
                    .OrderBy(x => x.Date)
                    .ToArray();
                if (telemetryInfoUis.Any())
                {
                    _dates = telemetryInfoUis.Select(x => x.Date).ToArray();
                    _points = telemetryInfoUis.Select(x => Math.Round(x.WifiSignal != null ? x.WifiSignal.SignalQuality : 0d, 0)).ToArray();
                }
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        // Reached after success and after a caught failure, since the catch does not rethrow.
        _isLoading = false;
    }
}
