/*
 * One telemetry sample for a device at a date, with arrays for CPUs, drives, GPUs, disk queues and
 * networks, single memory, paging file and Wi-Fi readings, and a location string.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
#nullable disable
public class TelemetryInfoUi
{
	public int DeviceId { get; set; }

	public DateTime Date { get; set; }

	public CpuInfoUi[] Cpu { get; set; }

	public MemoryInfoUi Memory {  get; set; }

	public PagingFileInfoUi PagingFile { get; set; }

	public DriveInfoUi[] Drive { get; set; }

	public GpuInfoUi[] Gpu { get; set; }

	public WifiSignalInfoUi WifiSignal { get; set; }

	public DiskQueueInfoUi[] DiskQueue { get; set; }

	public NetworkInfoUi[] Network { get; set; }

	public string Location { get; set; }
}
