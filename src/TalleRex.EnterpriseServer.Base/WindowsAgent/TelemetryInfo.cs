namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: one telemetry sample of a device: processor, memory, paging file, drives, GPUs, Wi-Fi, disk queues and network.
/// </summary>
public class TelemetryInfo
{
    public int DeviceId { get; set; }
    public DateTime Date { get; set; }
    public CpuInfo[] Cpu { get; set; }
    public MemoryInfo Memory { get; set; }
    public PagingFileInfo PagingFile { get; set; }
    public DriveInfo[] Drive { get; set; }
    public GpuInfo[] Gpu { get; set; }
    public WifiSignalInfo WifiSignal { get; set; }
    public DiskQueueInfo[] DiskQueue { get; set; }
    public NetworkInfo[] Network { get; set; }
    public string Location { get; set; }

    /// <summary>
    /// Windows agent: cpu info.
    /// </summary>
    public class CpuInfo
    {
        public string Name { get; set; }
        public decimal PercentUssage { get; set; }
    }

    /// <summary>
    /// Windows agent: disk queue info.
    /// </summary>
    public class DiskQueueInfo
    {
        public string Name { get; set; }
        public decimal AvgQueueLength { get; set; }
    }

    /// <summary>
    /// Windows agent: drive info.
    /// </summary>
    public class DriveInfo : MemoryInfo
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Windows agent: gpu info.
    /// </summary>
    public class GpuInfo
    {
        public string Name { get; set; }
        public decimal UsagePercent { get; set; }
    }

    /// <summary>
    /// Windows agent: memory info.
    /// </summary>
    public class MemoryInfo
    {
        public decimal TotalMb { get; set; }
        public decimal InUseMb { get; set; }
    }

    /// <summary>
    /// Windows agent: network info.
    /// </summary>
    public class NetworkInfo
    {
        public string Name { get; set; }
        public decimal Bandwidth { get; set; }
        public decimal PercentUssage { get; set; }
        public decimal SentBytesPerSec { get; set; }
        public decimal ReceivedBytesPerSec { get; set; }
    }

    /// <summary>
    /// Windows agent: paging file info.
    /// </summary>
    public class PagingFileInfo : MemoryInfo
    {
        public decimal UsagePercent { get; set; }
        public decimal PagesPerSec { get; set; }
        public decimal PageFaultsPerSec { get; set; }
        public decimal PageReadsPerSec { get; set; }
        public decimal PageInputsPerSec { get; set; }
        public decimal PageWritesPerSec { get; set; }
        public decimal PageOutputsPerSec { get; set; }
        public decimal CommitTotalMb { get; set; }
        public decimal CommitLimitMb { get; set; }
        public decimal CommitPeakMb { get; set; }
    }

    /// <summary>
    /// Windows agent: wifi signal info.
    /// </summary>
    public class WifiSignalInfo
    {
        public string Name { get; set; }
        public int SignalQuality { get; set; }
    }
}
