namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;

/// <summary>
/// The performance counter a virtual machine chart shows (twin of the provider's PerformanceMetricCounter).
/// </summary>
public enum PerformanceMetricCounterUi
{
    ProcessorTime,
    MemoryUsage,
    DiskRead,
    DiskWrite,
    NetworkIn,
    NetworkOut,
    DiskUsage
}
