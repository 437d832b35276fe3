/*
 * Loads a device's telemetry for a chosen period and turns it into per-metric chart series, plus
 * an optional paging-file warning. Initialization selects the day period, and each period change
 * runs the same pipeline. That pipeline clears every series, takes samples from the preloaded data
 * (day only) or the devices controller, keeps one sample per date in ascending order, then fills
 * the series and checks the average paging usage. Every series array is index-aligned with the
 * dates array.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.Telemetry
{
    public partial class MemoryTelemetry
    {
        [Inject] public IDevicesController DevicesController { get; set; } = null!;
        [Inject] public IJSRuntime Js                        { get; set; } = null!;

        /// <summary>
        /// When null, nothing is loaded and every series stays null.
        /// </summary>
        [Parameter] public Int32?                  DeviceId      { get; set; }
        /// <summary>
        /// Used only for the day period, which skips the controller call.
        /// </summary>
        [Parameter] public TelemetryInfoUi[]?      PreloadedData { get; set; }

        /// <summary>
        /// The average must strictly exceed this to warn: an average of exactly 85 gives no
        /// warning, while 85.4 does.
        /// </summary>
        public const int UsagePercentThreshold = 85;

        /// <summary>
        /// Null until a non-empty load succeeds; each series below uses the same index positions.
        /// </summary>
        private DateTime[]? _dates;

        // Paging
        private double[]? _pagingUsagePoints;
        private double[]? _pageFaultsPoints;
        private double[]? _pagingActivityPoints;

        // Memory & paging file
        private double[]? _memoryPoints;
        private double[]? _pagingFilePoints;

        // Commit
        private double[]? _commitPoints;
        /// <summary>
        /// These stay null unless at least one sample reports a positive commit total.
        /// </summary>
        private double[]? _commitLimitPoints;

        // Page subtypes
        private double[]? _pageInputsPoints;
        private double[]? _pageOutputsPoints;
        private double[]? _pageReadWritesPoints;
        private double[]? _pageWritesPoints;

        /// <summary>
        /// Null unless the average paging usage exceeds the threshold.
        /// </summary>
        private string? _pagingRecommendationDetail;

        private TelemetryPeriod? _selectedTelemetry;
        private bool             _isLoading;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            await TelemetryPeriodChanged(TelemetryPeriod.Day);
        }

        private async Task TelemetryPeriodChanged(TelemetryPeriod? period)
        {
            // Clearing first stops the previous period's series from lingering after an empty or
            // failed load.
            ClearAll();
            _selectedTelemetry = period;
            _isLoading         = true;

            try
            {
                if (DeviceId.HasValue)
                {
                    TelemetryInfoUi[] ordered;

                    if (period == TelemetryPeriod.Day && PreloadedData != null)
                    {
                        // Grouping by date keeps only the first sample per timestamp, and ordering
                        // ascending makes the series read left to right in time.
                        ordered = PreloadedData
                            .GroupBy(o => o.Date)
                            .Select(x => x.First()).OrderBy(x => x.Date).ToArray();
                    }
                    else
                    {
                        var data = await DevicesController.GetTelemetry(DeviceId.Value, period);
                        ordered = data
                            .GroupBy(o => o.Date)
                            .Select(x => x.First()).OrderBy(x => x.Date).ToArray();
                    }

                    if (ordered.Length > 0)
                    {
                        _dates = ordered.Select(x => x.Date).ToArray();

                        // A sample without paging data counts as 0 and lowers the average: samples
                        // of 90, 90 and a missing one average 60, so no warning.
                        double avgUsagePercent = (double)ordered.Average(t => t.PagingFile?.UsagePercent ?? 0);

                        BuildAllSeries(ordered);
                        ComputeRecommendation(avgUsagePercent);
                    }
                }
            }
            catch (Exception ex)
            {
                // Controller or processing failures are shown as a toast, and the loading flag is
                // still reset below.
                await ErrorHelper.ToastError(Js, ex);
            }

            _isLoading = false;
        }

        private void BuildAllSeries(TelemetryInfoUi[] ordered)
        {
            // Usage keeps one decimal and the other metrics are whole numbers. Missing sub-objects
            // become 0, so every array keeps the length of the dates array.
            _pagingUsagePoints    = ordered.Select(t => Math.Round((double)(t.PagingFile?.UsagePercent ?? 0), 1)).ToArray();
            _pageFaultsPoints     = ordered.Select(t => Math.Round((double)(t.PagingFile?.PageFaultsPerSec ?? 0), 0)).ToArray();
            _pagingActivityPoints = ordered.Select(t => Math.Round((double)(t.PagingFile?.PagesPerSec ?? 0), 0)).ToArray();

            _memoryPoints      = ordered.Select(t => Math.Round((double)(t.Memory?.InUseMb ?? 0), 0)).ToArray();
            _pagingFilePoints  = ordered.Select(t => Math.Round((double)(t.PagingFile?.InUseMb ?? 0), 0)).ToArray();

            // The property pattern is true only for a non-null paging file with a commit total
            // above zero.
            if (ordered.Any(t => t.PagingFile is { CommitTotalMb: > 0 }))
            {
                _commitPoints      = ordered.Select(t => Math.Round((double)(t.PagingFile?.CommitTotalMb ?? 0), 0)).ToArray();
                _commitLimitPoints = ordered.Select(t => Math.Round((double)(t.PagingFile?.CommitLimitMb ?? 0), 0)).ToArray();
            }

            _pageInputsPoints    = ordered.Select(t => Math.Round((double)(t.PagingFile?.PageInputsPerSec ?? 0), 0)).ToArray();
            _pageOutputsPoints   = ordered.Select(t => Math.Round((double)(t.PagingFile?.PageOutputsPerSec ?? 0), 0)).ToArray();
            _pageReadWritesPoints = ordered.Select(t => Math.Round((double)(t.PagingFile?.PageReadsPerSec ?? 0), 0)).ToArray();
            _pageWritesPoints    = ordered.Select(t => Math.Round((double)(t.PagingFile?.PageWritesPerSec ?? 0), 0)).ToArray();
        }

        private void ClearAll()
        {
            _dates             = null;
            _pagingUsagePoints = null;
            _pageFaultsPoints  = null;
            _pagingActivityPoints = null;
            _memoryPoints      = null;
            _pagingFilePoints  = null;
            _commitPoints      = null;
            _commitLimitPoints = null;
            _pageInputsPoints  = null;
            _pageOutputsPoints = null;
            _pageReadWritesPoints = null;
            _pageWritesPoints  = null;
            _pagingRecommendationDetail = null;
        }

        private void ComputeRecommendation(double avgUsagePercent)
        {
            if (avgUsagePercent > UsagePercentThreshold)
            {
                // Joins three localized pieces with spaces. The reason text gets the average with
                // no decimals as its first argument and the threshold as its second, so 91.6
                // appears as 92.
                _pagingRecommendationDetail = LocalizationHelper.Localize<MemoryTelemetry>(this, "PagingWarningPrefix")
                    + " " + string.Format(LocalizationHelper.Localize<MemoryTelemetry>(this, "ReasonHighUsage"), avgUsagePercent.ToString("F0"), UsagePercentThreshold)
                    + " " + LocalizationHelper.Localize<MemoryTelemetry>(this, "PagingWarningSuffix");
            }
        }
    }
}
