namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: device stats monthly point.
/// </summary>
public class DeviceStatsMonthlyPoint
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int DaysCovered { get; set; }
    public int DaysSuppressed { get; set; }
    public int DaysMissing { get; set; }
    public double AvgScore { get; set; }
    public DexBand WorstBand { get; set; }
    public double AvgCpuP95Percent { get; set; }
    public double AvgMemoryP95UsedPercent { get; set; }
    public double? MinDriveFreePercent { get; set; }
    public int DexTotalEvents { get; set; }
    public int DexCriticalEvents { get; set; }
}
