namespace TalleRex.Providers.Base.Virtualization;

/// <summary>The performance counters a virtual machine chart can show.</summary>
public enum PerformanceMetricCounter
{
    ProcessorTime,
    MemoryUsage,
    DiskRead,
    DiskWrite,
    NetworkIn,
    NetworkOut,
    DiskUsage
}
