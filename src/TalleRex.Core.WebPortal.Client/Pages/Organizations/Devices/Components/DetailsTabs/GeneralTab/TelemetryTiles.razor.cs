/*
 * Turns an array of device telemetry samples into a row of tiles, each with a headline value and a
 * small area chart of its history. Blazor calls OnParametersSet whenever the parent passes new
 * parameters, and ProcessData then rebuilds every chart config and every latest value from Data.
 * BuildRenderTree reads those fields and draws one tile per metric through RenderTile. The only
 * state the two share is the set of private fields, so rendering always reflects the last
 * ProcessData run and the current IsLoading flag.
 */
using System;
using System.Linq;
using AntDesign;
using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.BarsLoader;
using TalleRex.Core.WebPortal.Components.Chart;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab;

public class TelemetryTiles : ComponentBase
{
    /// <summary>
    /// Each chart config field stays null when there is nothing to plot, and RenderTile shows the
    /// no-data placeholder instead of a value and chart for that tile.
    /// </summary>
    private TileChartConfig _cpuConfig;
    private TileChartConfig _memoryConfig;
    private TileChartConfig _pagingConfig;
    private TileChartConfig _networkConfig;
    private TileChartConfig _diskConfig;
    private TileChartConfig _gpuConfig;
    private TileChartConfig _wifiConfig;
    private TileChartConfig _diskQueueConfig;

    /// <summary>
    /// The _latest fields hold figures from the newest sample that carries the metric, so a tile's
    /// value can be older than the chart's last point when recent samples lack that metric.
    /// </summary>
    private double _latestCpuPercent;
    private decimal _latestMemoryUsed;
    private decimal _latestMemoryTotal;
    private decimal _latestPagingUsed;
    private decimal _latestPagingTotal;
    private decimal _latestPagingUsagePercent;
    private string _pagingFileWarning;
    private decimal _latestNetRx;
    private decimal _latestNetTx;
    private decimal _latestDiskUsed;
    private decimal _latestDiskTotal;
    private double _latestGpuPercent;
    private int _latestWifiSignal;
    private decimal _latestDiskQueue;
    private double _latestMemoryPercent;
    private TileChartConfig _memoryPercentConfig;
    private double _latestCommitPercent;
    private decimal _latestCommitUsed;
    private decimal _latestCommitLimit;
    private TileChartConfig _commitPercentConfig;


    [Parameter] public TelemetryInfoUi[] Data { get; set; }
    [Parameter] public bool IsLoading { get; set; }

    /// <summary>
    /// Runs the whole rebuild on every parameter change, including when only IsLoading changes, so
    /// the cost grows with the number of samples.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        ProcessData();
    }

    private void ProcessData()
    {
        const int bytesPerKb = 1024;

        // Clearing only the configs is enough to blank the tiles, because RenderTile draws the
        // value text and warning badge only next to a non-null config.
        if (Data is null || Data.Length <= 0)
        {
            Console.WriteLine("[TelemetryTiles] ProcessData: no data");
            _cpuConfig = _memoryConfig = _pagingConfig = _networkConfig = null;
            _diskConfig = _gpuConfig = _wifiConfig = _diskQueueConfig = _memoryPercentConfig = _commitPercentConfig = null;
            return;
        }

        // Keeps one sample per timestamp, namely the first one met in input order, then sorts
        // ascending so the charts run left to right and LastOrDefault finds the newest. For
        // example, three samples at 10:00, 10:00 and 09:55 become two, 09:55 then 10:00. Since
        // Data is non-empty here, ordered has at least one element and the indexing below works.
        var ordered = Data.GroupBy(o => o.Date).Select(x => x.First()).OrderBy(o => o.Date).ToArray();
        Console.WriteLine($"[TelemetryTiles] ProcessData: input={Data.Length}, deduplicated/ordered={ordered.Length}, first={ordered[0].Date:O}, last={ordered[^1].Date:O}");

        // Every series gets one point per sample, with x as a local time string without offset for
        // the chart's time axis; a sample lacking the metric plots as 0 rather than leaving a gap.
        var cpuData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = Math.Round(t.Cpu?.Length > 0 ? (double)t.Cpu.Average(c => c.PercentUssage) : 0d, 1)
        }).ToArray();
        var latestCpu = ordered.LastOrDefault(t => t.Cpu?.Length > 0);
        // The headline CPU figure averages all CPU entries of that sample without rounding;
        // FormatPercent rounds it only for display. For example, entries of 40 and 61 give 50.5,
        // shown as "50%" or "51%" depending on rounding of the format.
        _latestCpuPercent = latestCpu?.Cpu?.Length > 0 ? (double)latestCpu.Cpu.Average(c => c.PercentUssage) : 0d;
        _cpuConfig = cpuData.Length > 0 ? BuildConfig(cpuData, "#6F5EF9", "percent") : null;

        var memoryData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = Math.Round(t.Memory != null ? (double)t.Memory.InUseMb : 0d, 0)
        }).ToArray();
        var latestMemory = ordered.LastOrDefault(t => t.Memory != null);
        _latestMemoryUsed = latestMemory?.Memory?.InUseMb ?? 0m;
        _latestMemoryTotal = latestMemory?.Memory?.TotalMb ?? 0m;
        _memoryConfig = memoryData.Length > 0 ? BuildConfig(memoryData, "#22C46C", "MB") : null;

        var pagingData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = Math.Round(t.PagingFile != null ? (double)t.PagingFile.InUseMb : 0d, 0)
        }).ToArray();
        var latestPaging = ordered.LastOrDefault(t => t.PagingFile != null);
        var pagingFileInfo = latestPaging?.PagingFile;
        _latestPagingUsed = pagingFileInfo?.InUseMb ?? 0m;
        _latestPagingTotal = pagingFileInfo?.TotalMb ?? 0m;
        _latestPagingUsagePercent = pagingFileInfo?.UsagePercent ?? 0m;
        _pagingConfig = pagingData.Length > 0 ? BuildConfig(pagingData, "#85D1EF", "MB") : null;

        // Averages paging usage over all samples, counting samples without paging data as 0. For
        // example, 90, 90 and a missing sample average to 60, so no warning; the warning text
        // appears only when the average exceeds 85.
        var avgUsage = (double)ordered.Average(t => t.PagingFile?.UsagePercent ?? 0m);
        _pagingFileWarning = avgUsage > 85 ? $"Avg Usage: {avgUsage:F0}% (normal < {85}%)" : null;

        // Commit percent is the commit total over the commit limit, times 100, with a zero or
        // missing limit giving 0 to avoid dividing by zero. For example, 12000 MB over 16000 MB
        // gives 75.
        var commitData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = t.PagingFile != null && t.PagingFile.CommitLimitMb > 0
                ? Math.Round((double)(t.PagingFile.CommitTotalMb / t.PagingFile.CommitLimitMb * 100), 1) : 0d
        }).ToArray();
        // The commit tile reads the same newest paging sample as the paging tile, so both tiles
        // describe one point in time.
        _latestCommitUsed = pagingFileInfo?.CommitTotalMb ?? 0m;
        _latestCommitLimit = pagingFileInfo?.CommitLimitMb ?? 0m;
        _latestCommitPercent = pagingFileInfo != null && pagingFileInfo.CommitLimitMb > 0
            ? (double)(pagingFileInfo.CommitTotalMb / pagingFileInfo.CommitLimitMb * 100) : 0d;
        _commitPercentConfig = commitData.Length > 0 ? BuildConfig(commitData, "#6F5EF9", "percent") : null;

        var memoryPercentData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = t.Memory != null && t.Memory.TotalMb > 0
                ? Math.Round((double)(t.Memory.InUseMb / t.Memory.TotalMb * 100), 1) : 0d
        }).ToArray();
        // The percentage divides memory in use by the memory total of the same, latest sample. For
        // example, 6144 MB in use over an 8192 MB memory total gives 75.
        _latestMemoryPercent = _latestMemoryTotal > 0
            ? (double)(_latestMemoryUsed / _latestMemoryTotal * 100) : 0d;
        _memoryPercentConfig = memoryPercentData.Length > 0 ? BuildConfig(memoryPercentData, "#22C46C", "percent") : null;

        // The chart plots received plus sent bytes per second over all interfaces, in KB/s, while
        // the tile splits them. For example, 512000 received and 102400 sent plot as 600, and the
        // tile shows 500 KB/s received and 100 KB/s sent.
        var networkData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = Math.Round(t.Network?.Length > 0 ? (double)(t.Network.Sum(n => n.ReceivedBytesPerSec + n.SentBytesPerSec) / 1024) : 0d, 1)
        }).ToArray();
        var latestNetwork = ordered.LastOrDefault(t => t.Network?.Length > 0);
        // Casting to decimal? lets the null chain fall back to 0 when no sample has network data.
        _latestNetRx = (latestNetwork?.Network?.Sum(n => (decimal?)n.ReceivedBytesPerSec) ?? 0m) / bytesPerKb;
        _latestNetTx = (latestNetwork?.Network?.Sum(n => (decimal?)n.SentBytesPerSec) ?? 0m) / bytesPerKb;
        _networkConfig = networkData.Length > 0 ? BuildConfig(networkData, "#FF9845", "KB/s") : null;

        // Disk space is summed over all drives of a sample, so the chart shows total used MB
        // across the device.
        var diskData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = Math.Round(t.Drive?.Length > 0 ? (double)t.Drive.Sum(d => d.InUseMb) : 0d, 0)
        }).ToArray();
        var latestDisk = ordered.LastOrDefault(t => t.Drive?.Length > 0);
        _latestDiskUsed = latestDisk?.Drive?.Sum(d => (decimal?)d.InUseMb) ?? 0m;
        _latestDiskTotal = latestDisk?.Drive?.Sum(d => (decimal?)d.TotalMb) ?? 0m;
        _diskConfig = diskData.Length > 0 ? BuildConfig(diskData, "#F6C022", "MB") : null;

        var gpuData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = Math.Round(t.Gpu?.Length > 0 ? (double)t.Gpu.Average(g => g.UsagePercent) : 0d, 1)
        }).ToArray();
        var latestGpu = ordered.LastOrDefault(t => t.Gpu?.Length > 0);
        _latestGpuPercent = latestGpu?.Gpu?.Length > 0 ? (double)latestGpu.Gpu.Average(g => g.UsagePercent) : 0d;
        _gpuConfig = gpuData.Length > 0 ? BuildConfig(gpuData, "#E05BF0", "percent") : null;

        var wifiData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = Math.Round(t.WifiSignal != null ? t.WifiSignal.SignalQuality : 0d, 0)
        }).ToArray();
        var latestWifi = ordered.LastOrDefault(t => t.WifiSignal != null);
        // Signal quality is shown as a whole-number percentage without rounding, since the tile
        // prints the integer directly.
        _latestWifiSignal = latestWifi?.WifiSignal?.SignalQuality ?? 0;
        _wifiConfig = wifiData.Length > 0 ? BuildConfig(wifiData, "#4DC9F6", "percent") : null;

        // Queue length keeps two decimals because typical values are small fractions that would
        // round to 0 at coarser precision.
        var diskQueueData = ordered.Select(t => new
        {
            x = t.Date.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
            y = Math.Round(t.DiskQueue?.Length > 0 ? (double)t.DiskQueue.Average(d => d.AvgQueueLength) : 0d, 2)
        }).ToArray();
        var latestDiskQueue = ordered.LastOrDefault(t => t.DiskQueue?.Length > 0);
        _latestDiskQueue = latestDiskQueue?.DiskQueue?.Length > 0 ? latestDiskQueue.DiskQueue.Average(d => d.AvgQueueLength) : 0m;
        _diskQueueConfig = diskQueueData.Length > 0 ? BuildConfig(diskQueueData, "#FF6384", "avg length") : null;
    }

    /// <summary>
    /// The class constraint admits the anonymous point types built in ProcessData, whose x and y
    /// property names must match XField and YField below.
    /// </summary>
    private static TileChartConfig BuildConfig<T>(T[] data, string color, string yAlias = null) where T : class
    {
        var axisLabelStyle = new TextStyle
        {
            Fill = "#72768B",
            FontSize = 11
        };

        // These axis line, tick and grid objects are shared by both axes and hide them, leaving
        // only the labels visible.
        var axisLine = new BaseAxisLine
        {
            Visible = false,
            Style = new LineStyle { Stroke = "transparent", LineWidth = 0 }
        };

        var axisTickLine = new BaseAxisTickLine
        {
            Visible = false,
            Style = new LineStyle { Stroke = "transparent", LineWidth = 0 }
        };

        var axisGrid = new BaseAxisGrid
        {
            Visible = false
        };

        var config = new AreaConfig
        {
            XField = "x",
            YField = "y",
            XAxis = new ValueCatTimeAxis
            {
                Type = "time",
                Visible = true,
                Mask = "HH:mm",
                Nice = false,
                TickCount = 5,
                Label = new BaseAxisLabel { Style = axisLabelStyle },
                Line = axisLine,
                TickLine = axisTickLine,
                Grid = axisGrid
            },
            YAxis = new ValueAxis
            {
                Visible = true,
                Label = new BaseAxisLabel { Style = axisLabelStyle },
                Line = axisLine,
                TickLine = axisTickLine,
                Grid = axisGrid
            },
            Meta = new { y = new { alias = yAlias ?? string.Empty } },
            Legend = new Legend { Visible = false },
            Smooth = true,
            Color = color,
            AreaStyle = new GraphicStyle
            {
                Fill = $"l(90) 0:{color}66 0.85:{color}18 1:{color}10"
            },
            Padding = "auto"
        };

        return new TileChartConfig
        {
            Config = config,
            Data = data
        };
    }

    private static string FormatPercent(double value) =>
        $"{value:F0}%";

    /// <summary>
    /// Switches to gigabytes from 1024 MB up, so 1536 gives "1.5 GB" and 900 gives "900 MB".
    /// </summary>
    private static string FormatMb(decimal mb) =>
        mb >= 1024 ? $"{mb / 1024:F1} GB" : $"{mb:F0} MB";

    /// <summary>
    /// Always uses gigabytes, so disk sizes read consistently, with 512 MB shown as "0.5 GB".
    /// </summary>
    private static string FormatGb(decimal mb) =>
        $"{mb / 1024:F1} GB";

    /// <summary>
    /// Switches to MB/s from 1024 KB/s up, so 2048 gives "2.0 MB/s".
    /// </summary>
    private static string FormatKbps(decimal kbps) =>
        kbps >= 1024 ? $"{kbps / 1024:F1} MB/s" : $"{kbps:F0} KB/s";

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor's diffing can match each tile between
    /// renders; changing or reordering them changes how tiles are reused.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "telemetry-tiles");
        builder.AddContent(2, RenderTile("CpuTotal", FormatPercent(_latestCpuPercent), _cpuConfig));
        builder.AddContent(3, RenderTile("GpuTotal", FormatPercent(_latestGpuPercent), _gpuConfig));
        builder.AddContent(4, RenderTile("DiskSpaceTotal", FormatGb(_latestDiskUsed) + " / " + FormatGb(_latestDiskTotal), _diskConfig));
        builder.AddContent(5, RenderTile("DiskQueueLength", $"{_latestDiskQueue:F2}", _diskQueueConfig));
        builder.AddContent(6, RenderTile("MemoryTotal", FormatMb(_latestMemoryUsed) + " / " + FormatMb(_latestMemoryTotal), _memoryConfig));
        // Only the paging tile passes a recommendation key, and only when ProcessData produced a
        // warning; the warning text becomes the badge's tooltip.
        builder.AddContent(7, RenderTile("PagingFile", $"{_latestPagingUsagePercent:F0}% — {FormatMb(_latestPagingUsed)} / {FormatMb(_latestPagingTotal)}", _pagingConfig,
            _pagingFileWarning != null ? "PagingNotOptimal" : null, _pagingFileWarning));
        builder.AddContent(8, RenderTile("MemoryPercent", $"{_latestMemoryPercent:F0}% — {FormatMb(_latestMemoryUsed)} / {FormatMb(_latestMemoryTotal)}", _memoryPercentConfig));
        builder.AddContent(9, RenderTile("CommittedMemory", $"{_latestCommitPercent:F0}% — {FormatMb(_latestCommitUsed)} / {FormatMb(_latestCommitLimit)}", _commitPercentConfig));
        builder.AddContent(10, RenderTile("NetworkTotal",
            $"{LocalizationHelper.Localize<TelemetryTiles>(this, "Rx")} {FormatKbps(_latestNetRx)}  {LocalizationHelper.Localize<TelemetryTiles>(this, "Tx")} {FormatKbps(_latestNetTx)}",
            _networkConfig));
        builder.AddContent(11, RenderTile("WifiSignal", $"{_latestWifiSignal}%", _wifiConfig));
        builder.CloseElement();
    }

    /// <summary>
    /// Returns a fragment that captures the arguments and reads IsLoading when it runs, so a tile
    /// has three states: loading skeleton whatever the data, value with chart when a config exists,
    /// or the no-data text. Its sequence numbers are local to the fragment and may overlap those of
    /// BuildRenderTree.
    /// </summary>
    private RenderFragment RenderTile(string titleKey, string value, TileChartConfig chartConfig, string recommendation = null, string tooltip = null)
    {
        return builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tt-card");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "tt-card__title");
            // The title is always drawn, using titleKey as the localization key.
            builder.AddContent(4, LocalizationHelper.Localize<TelemetryTiles>(this, titleKey));
            builder.CloseElement();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "tt-card__body");
            if (IsLoading)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "tt-card__skeleton");
                builder.OpenComponent<BarsLoader>(9);
                builder.AddComponentParameter(10, "Height", 32);
                builder.AddComponentParameter(11, "BarWidth", 5);
                builder.AddComponentParameter(12, "Gap", 5);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (chartConfig is not null)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "tt-card__value");
                builder.AddContent(15, value);
                builder.CloseElement();
                // The badge shows the localized recommendation key as text and the raw warning as
                // its title attribute.
                if (!string.IsNullOrEmpty(recommendation))
                {
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", "tt-card__badge tt-card__badge--warning");
                    builder.AddAttribute(18, "title", tooltip);
                    builder.AddContent(19, LocalizationHelper.Localize<TelemetryTiles>(this, recommendation));
                    builder.CloseElement();
                }
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "tt-card__chart-wrapper");
                builder.OpenComponent<AreaChart>(22);
                builder.AddComponentParameter(23, "Config", chartConfig.Config);
                builder.AddComponentParameter(24, "Data", (object)chartConfig.Data);
                builder.AddComponentParameter(25, "Class", "tt-card__chart");
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "tt-card__no-data");
                builder.AddContent(28, LocalizationHelper.Localize<TelemetryTiles>(this, "NoData"));
                builder.CloseElement();
            }
            // Closes the body first, then the card, matching the two elements opened at the top.
            builder.CloseElement();

            builder.CloseElement();
        };
    }
}
