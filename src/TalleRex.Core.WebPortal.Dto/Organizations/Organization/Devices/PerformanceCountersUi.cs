namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// Performance counter collection setup: a sampling interval in seconds, a switch for each of CPU,
/// memory, disk, network, system and process data, and custom entries.
/// </summary>
public class PerformanceCountersUi
{
	public int SamplingFrequencyInSeconds { get; set; }

	public bool IncludeCpuData { get; set; }

	public bool IncludeMemoryData { get; set; }

	public bool IncludeDiskData { get; set; }

	public bool IncludeNetworkData { get; set; }

	public bool IncludeSystemData { get; set; }

	public bool IncludeProcessData { get; set; }

	public string[] Custom { get; set; }
}
