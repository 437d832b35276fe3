/*
 * Bundles one window's stats: the meta header, the DEX health score, an optional rollup issue, and
 * one object or array for each section from DeviceStatsSections.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceStatsUi
{
    public DeviceStatsMetaUi Meta { get; set; }
    public DexScoreResultUi HealthScore { get; set; }

    /// <summary>
    /// This is nullable, so null means no rollup issue is set.
    /// </summary>
    public DexRollupIssueUi? RollupIssue { get; set; }

    public CpuStatsUi Cpu { get; set; }
    public MemoryStatsUi Memory { get; set; }
    public PagingStatsUi Paging { get; set; }
    public DriveStatsUi[] Drives { get; set; }

    public NetworkStatsUi[] Network { get; set; }
    public GpuStatsUi Gpu { get; set; }
    public WifiStatsUi Wifi { get; set; }
    public DiskQueueStatsUi DiskQueue { get; set; }
    public SampleStatsUi Samples { get; set; }
    public DexStatsUi Dex { get; set; }
}
