namespace TalleRex.Providers.Base.Virtualization;

public class PerformanceMetric
{
    public DateTime Date { get; set; }
    public decimal Value { get; set; }
}
