namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// One telemetry sample that a device's agent reports: CPU, memory, paging file, drives, GPU, Wi-Fi, disk queues and
/// network adapters. Sizes are in Mb. The agent leaves out an array that it has nothing for (a sample without drives).
/// </summary>
public class TelemetryInfo
{
	public int DeviceId { get; set; }
	public DateTime Date { get; set; }
	public CpuInfo[]? Cpu { get; set; }
	public MemoryInfo Memory { get; set; }
	public PagingFileInfo PagingFile { get; set; }
	public DriveInfo[]? Drive { get; set; }
	public GpuInfo[]? Gpu { get; set; }
	public WifiSignalInfo WifiSignal { get; set; }
	public DiskQueueInfo[]? DiskQueue { get; set; }
	public NetworkInfo[]? Network { get; set; }
	public string Location { get; set; }

	/// <summary>Memory totals in Mb; the drive and paging file types reuse this shape.</summary>
	public class MemoryInfo
	{
		public decimal TotalMb { get; set; }
		public decimal InUseMb { get; set; }
	}

	public class CpuInfo
	{
		public string Name { get; set; }
		public decimal PercentUssage { get; set; }
	}

	public class DriveInfo : MemoryInfo
	{
		public string Name { get; set; }
	}

	public class GpuInfo
	{
		public string Name { get; set; }
		public decimal UsagePercent { get; set; }
	}

	public class WifiSignalInfo
	{
		public string Name { get; set; }
		public int SignalQuality { get; set; }
	}

	public class DiskQueueInfo
	{
		public string Name { get; set; }
		public decimal AvgQueueLength { get; set; }
	}

	/// <summary>Paging file use, sizes in Mb, plus per-second rates.</summary>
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

	public class NetworkInfo
	{
		public string Name { get; set; }
		public decimal Bandwidth { get; set; }
		public decimal PercentUssage { get; set; }
		public decimal SentBytesPerSec { get; set; }
		public decimal ReceivedBytesPerSec { get; set; }
	}
}
