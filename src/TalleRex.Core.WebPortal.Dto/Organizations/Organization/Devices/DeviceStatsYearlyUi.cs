/*
 * Gives a year-long view of one device under one meta header: daily points, monthly rollups and
 * the critical incidents from the past 365 days. Daily and monthly points arrive as given; nothing
 * here builds the months from the days, so the two can disagree if the producer lets them.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceStatsYearlyUi
{
    public DeviceStatsMetaUi Meta { get; set; }
    public DeviceStatsDailyPointUi[] Daily { get; set; }
    public DeviceStatsMonthlyPointUi[] ByMonth { get; set; }
    public DexCriticalEventUi[] CriticalIncidents365d { get; set; }
}

public class DeviceStatsDailyPointUi
{
    public DateTime DateUtc { get; set; }
    public int ScoreOverall { get; set; }
    public DexBandUi Band { get; set; }
    public bool Suppressed { get; set; }

    public double CpuAvgPercent { get; set; }
    public double CpuP95Percent { get; set; }
    public double MemoryP95UsedPercent { get; set; }
    /// <summary>
    /// This is nullable, so a day with no drive data carries null rather than zero.
    /// </summary>
    public double? WorstDriveFreePercent { get; set; }
    public double DiskQueueP95Length { get; set; }
    public double GpuP95Percent { get; set; }

    public int DexTotalEvents { get; set; }
    public int DexCriticalEvents { get; set; }
    public double GapRatio { get; set; }
}

public class DeviceStatsMonthlyPointUi
{
    public int Year { get; set; }
    public int Month { get; set; }
    /// <summary>
    /// DaysCovered, DaysSuppressed and DaysMissing are separate counts, and nothing here checks
    /// that they fit the month's length.
    /// </summary>
    public int DaysCovered { get; set; }
    public int DaysSuppressed { get; set; }
    public int DaysMissing { get; set; }
    public double AvgScore { get; set; }
    public DexBandUi WorstBand { get; set; }
    public double AvgCpuP95Percent { get; set; }
    public double AvgMemoryP95UsedPercent { get; set; }
    public double? MinDriveFreePercent { get; set; }
    public int DexTotalEvents { get; set; }
    public int DexCriticalEvents { get; set; }
}
