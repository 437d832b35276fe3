/*
 * Loads a device's yearly statistics once when the component initializes and turns the daily
 * entries into parallel arrays for charting. OnInitializedAsync fetches the data, then BuildSeries
 * sorts the days by date, counts suppressed days, totals missing days from the monthly breakdown,
 * and drops suppressed days before projecting score, CPU, memory and drive-free values. A failed
 * fetch is shown as a toast and leaves the series empty.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

/// <summary>
/// DEX trends tab: loads the yearly telemetry aggregation
/// (<see cref="IDevicesController.GetDeviceStatsYearly"/>) once and renders the daily
/// score/CPU/memory/drive free space series as charts plus a critical incidents list.
/// </summary>
public partial class DeviceTrends : ComponentBase
{
    private DeviceStatsYearlyUi? _yearly;
    /// <summary>
    /// Each point array below holds one entry per non-suppressed day, at the same index as its date
    /// here.
    /// </summary>
    private DateTime[] _dates = [];
    private double[] _scorePoints = [];
    private double[] _cpuPoints = [];
    private double[] _memoryPoints = [];
    private double[] _driveFreePoints = [];
    private bool _isLoading;
    private int _suppressedDays;
    /// <summary>
    /// Totalled from the monthly breakdown, not counted from the daily entries.
    /// </summary>
    private int _missingDays;

    [Inject]
    public IDevicesController DevicesController { get; set; } = null!;

    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Parameter]
    public int DeviceId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _isLoading = true;
        try
        {
            _yearly = await DevicesController.GetDeviceStatsYearly(DeviceId);
            BuildSeries();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // Reached after both a successful load and a caught failure.
        _isLoading = false;
    }

    private void BuildSeries()
    {
        var daily = _yearly?.Daily;
        // Null or empty data leaves every series as its empty default and both counters at zero.
        if (daily == null || daily.Length == 0) return;

        var ordered = daily.OrderBy(d => d.DateUtc).ToArray();
        _suppressedDays = ordered.Count(d => d.Suppressed);
        _missingDays = _yearly?.ByMonth?.Sum(m => m.DaysMissing) ?? 0;

        // Suppressed days are counted above but left out of every chart series.
        var rendered = ordered.Where(d => !d.Suppressed).ToArray();
        _dates = rendered.Select(d => d.DateUtc).ToArray();
        _scorePoints = rendered.Select(d => (double)d.ScoreOverall).ToArray();
        _cpuPoints = rendered.Select(d => d.CpuP95Percent).ToArray();
        _memoryPoints = rendered.Select(d => d.MemoryP95UsedPercent).ToArray();
        // Carry forward the last known value through days without a reading,
        // so the series stays aligned with _dates for the shared time axis.
        var lastKnownFree = 0.0;
        _driveFreePoints = rendered
            .Select(d =>
            {
                if (d.WorstDriveFreePercent.HasValue)
                    lastKnownFree = d.WorstDriveFreePercent.Value;
                return lastKnownFree;
            })
            .ToArray();
    }
}
