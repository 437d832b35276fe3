namespace TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

/// <summary>
/// The performance counters a data collection rule samples, and how often; Custom holds extra counter paths.
/// </summary>
public class PerformanceCountersModel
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
