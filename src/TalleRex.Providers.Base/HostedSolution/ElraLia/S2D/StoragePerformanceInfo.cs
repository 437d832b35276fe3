namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>One cluster performance metric as Get-ClusterPerf returns it.</summary>
    public class StoragePerformanceInfo
    {
        public string MetricId { get; set; }

        public double Value { get; set; }

        public string Unit { get; set; }
    }
}
