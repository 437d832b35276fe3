/*
 * Holds the section figures that DeviceStatsUi composes for one window: CPU with per-core detail,
 * memory, paging, drives, network adapters, GPU, Wi-Fi, disk queue, sample coverage and DEX event
 * counts. Every class here is plain data and none computes anything, so percentiles, ratios, rates
 * and counts arrive already worked out by whoever fills them.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
#region Cpu

public class CpuStatsUi
{
    public double AvgPercent { get; set; }
    public double P50Percent { get; set; }
    public double P95Percent { get; set; }
    public double P99Percent { get; set; }
    public double PeakPercent { get; set; }
    /// <summary>
    /// The value is stored as given and no range is enforced, so the producer decides its scale.
    /// </summary>
    public double TimeAbove80PctRatio { get; set; }
    /// <summary>
    /// This may be null because no default array is set; each entry names one core with its own
    /// average and 95th percentile.
    /// </summary>
    public CpuCoreStatsUi[] PerCore { get; set; }

}


public class CpuCoreStatsUi
{
    public string Name { get;set;}
    public double AvgPercent { get; set; }
    public double P95Percent { get; set; }
}


#endregion


#region Memory

public class MemoryStatsUi
{
    public double TotalMb { get; set; }
    public double AvgUsedPercent { get; set; }
    public double P95UsedPercent { get; set; }
    public double PeakUsedPercent { get; set; }

}

#endregion

#region Paging

public class PagingStatsUi
{
    public double AvgUsagePercent { get; set; }
    public double P95UsagePercent { get; set; }
    public double PeakUsagePercent { get; set; }
}

#endregion

#region Drives

public class DriveStatsUi
{
    public string Name { get; set; }
    public double TotalMb { get; set; }
    public double FreeMb { get; set; }
    public double FreePercent { get; set; }
    public double FillRateMbPerDay { get; set; }
    /// <summary>
    /// This is nullable, so a drive with no projected fill date can carry null rather than an
    /// invented number; it is not derived from FillRateMbPerDay here.
    /// </summary>
    public double? DaysUntilFull { get; set; }

}

#endregion

#region Network

public class NetworkStatsUi
{

    public string Name { get; set; }

    public double AvgPercentUsage { get; set; }
    public double P95PercentUsage { get; set; }

    public double TotalSentBytes { get; set; }
    public double TotalReceivedBytes { get; set; }
}
#endregion

#region Gpu

public class GpuStatsUi
{
    public double AvgPercent { get; set; }
    public double P95Percent { get; set; }

    public double PeakPercent { get; set; }

}

#endregion

#region Wifi

public class WifiStatsUi
{
    public double AvgSignalQuality { get; set; }
    /// <summary>
    /// The minimum is an int while the average is a double, so the two differ in precision.
    /// </summary>
    public int MinSignalQuality { get; set; }
}

#endregion

#region Disk queue

public class DiskQueueStatsUi
{
    public double AvgLength { get; set; }
    public double P95Length { get; set; }
    public double PeakLength { get; set; }
}
#endregion

#region Samples
public class SampleStatsUi
{
    /// <summary>
    /// GapRatio and LongestGapMinutes are stored as given and are not recomputed from Expected and
    /// Received here.
    /// </summary>
    public int Expected { get; set; }
    public int Received { get; set; }
    public double GapRatio { get; set; }
    public double LongestGapMinutes { get; set; }
}
#endregion

#region Dex

public class DexStatsUi
{
    /// <summary>
    /// TotalEvents is not summed from the four severity counts here, so nothing forces them to
    /// agree.
    /// </summary>
    public int TotalEvents { get; set; }
    public int CriticalCount { get; set; }
    public int HighCount { get; set; }
    public int MediumCount { get; set; }
    public int LowCount { get; set; }

    public DexNamedCountUi[] ByCategory { get; set; }
    public DexNamedCountUi[] ByChannel { get; set; }
    public DexNamedCountUi[] TopNoisyApps { get; set; }
    /// <summary>
    /// None of these arrays has a default, so each may be null when unset.
    /// </summary>
    public DexCriticalEventUi[] CriticalEvents { get; set; }
}

public class DexNamedCountUi
{
    public string Name { get; set; }
    public int Count { get; set; }
}

public class DexCriticalEventUi
{
    public DateTime OccurredAt { get; set; }
    /// <summary>
    /// ReportedAt is nullable while OccurredAt is not, so an event can lack a report time but
    /// always has an occurrence time.
    /// </summary>
    public DateTime? ReportedAt { get; set; }

    public string Category { get; set; }
    public string Channel { get; set; }
    public string ApplicationName { get; set; }
    public string Summary { get; set; }
}
#endregion
