namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// Performance counter of a virtual machine whose samples GetPerformanceMetrics returns.
/// </summary>
public enum PerformanceMetricCounter
{
}
