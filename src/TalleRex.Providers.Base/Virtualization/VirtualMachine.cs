using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// A virtual machine as the virtualization host reports it, and the settings it is created or
/// updated with. Sizes are in megabytes (RamSize) and gigabytes (HddSize); Uptime in milliseconds.
/// </summary>
public class VirtualMachine : ServiceProviderItem
{
    public string VirtualMachineId { get; set; }
    public string Hostname { get; set; }
    public string Status { get; set; }
    public VirtualMachineState State { get; set; }
    public OperationalStatus Heartbeat { get; set; }
    public long Uptime { get; set; }
    public int CpuUsage { get; set; }
    public long RamUsage { get; set; }

    public int Generation { get; set; }
    public int CpuCores { get; set; }
    public int ProcessorCount { get; set; }
    public long RamSize { get; set; }
    public DynamicMemory DynamicMemory { get; set; }
    public int HddSize { get; set; }
    public int IOPSmin { get; set; }
    public int IOPSmax { get; set; }
    public string VirtualHardDrivePath { get; set; }
    public VirtualHardDiskInfo[] Disks { get; set; }
    public bool DvdDriveInstalled { get; set; }
    public bool BootFromCD { get; set; }
    public bool NumLockEnabled { get; set; }
    public bool SecureBootEnabled { get; set; }
    public VirtualMachineNetworkAdapter[] Adapters { get; set; }

    public string ParentSnapshotId { get; set; }
    public ReplicationState ReplicationState { get; set; }
    public string CurrentTaskId { get; set; }

    /// <summary>SCVMM: the VMM template the machine is created from; empty for plain Hyper-V.</summary>
    public string ScvmmTemplateId { get; set; }
    public string OperatingSystemTemplate { get; set; }
    public string[] AvailabilitySets { get; set; }
}
