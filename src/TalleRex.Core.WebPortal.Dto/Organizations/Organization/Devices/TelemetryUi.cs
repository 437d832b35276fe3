/*
 * The reading types that make up a TelemetryInfoUi sample. MemoryInfoUi holds total and in-use Mb,
 * and DriveInfoUi and PagingFileInfoUi inherit both, so a drive reports its size in the same Mb
 * terms plus a name. The other types pair a name with one or more measures.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable
public class MemoryInfoUi
{
	/// <summary>
	/// Total memory in Mb.
	/// </summary>
	public decimal TotalMb { get; set; }

	/// <summary>
	///  In use now memory in Mb.
	/// </summary>
	public decimal InUseMb { get; set; }
}

public class CpuInfoUi
{
	public string Name {  get; set; }

	public decimal PercentUssage { get; set; }
}

public class DriveInfoUi : MemoryInfoUi
{
	public string Name {  get; set; }
}

public class GpuInfoUi
{
	public string Name { get; set; }

	public decimal UsagePercent { get; set; }
}

/// <summary>
/// SignalQuality is an int, unlike the decimal measures in the other reading types.
/// </summary>
public class WifiSignalInfoUi
{
	public string Name { get; set; }

	public int SignalQuality { get; set; }
}

public class DiskQueueInfoUi
{
	public string Name { get; set; }

	public decimal AvgQueueLength { get; set; }
}

/// <summary>
/// Adds usage, paging rates per second and commit totals in Mb to the inherited TotalMb and
/// InUseMb.
/// </summary>
public class PagingFileInfoUi : MemoryInfoUi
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

public class NetworkInfoUi
{
	public string Name { get; set; }

	public decimal Bandwidth { get; set; }

	public decimal PercentUssage { get; set; }

	public decimal SentBytesPerSec { get; set; }

	public decimal ReceivedBytesPerSec { get; set; }
}
