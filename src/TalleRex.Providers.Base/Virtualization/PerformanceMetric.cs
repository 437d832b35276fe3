namespace TalleRex.Providers.Base.Virtualization;

/// <summary>One sample of a virtual machine performance counter.</summary>
public class PerformanceMetric
{
    public DateTime Date { get; set; }
    public decimal Value { get; set; }
}
