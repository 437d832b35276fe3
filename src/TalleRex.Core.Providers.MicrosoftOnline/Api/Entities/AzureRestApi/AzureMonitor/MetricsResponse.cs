using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureMonitor;

/// <summary>
/// The answer of the Azure Monitor metrics API (GET {resource}/providers/Microsoft.Insights/metrics):
/// one entry per metric asked for, each with a time series per dimension value.
/// </summary>
public class MetricsResponse
{
    [JsonProperty("value")] public Metric[] Value { get; set; }

    public class Metric
    {
        [JsonProperty("timeseries")] public TimeSeries[] Timeseries { get; set; }
    }

    public class TimeSeries
    {
        [JsonProperty("metadatavalues")] public MetadataValue[] MetadataValues { get; set; }
        [JsonProperty("data")] public Sample[] Data { get; set; }
    }

    public class MetadataValue
    {
        [JsonProperty("value")] public string Value { get; set; }
    }

    /// <summary>
    /// One interval; only the aggregations asked for are filled, the others stay null.
    /// </summary>
    public class Sample
    {
        [JsonProperty("timeStamp")] public DateTime TimeStamp { get; set; }
        [JsonProperty("average")] public double? Average { get; set; }
        [JsonProperty("total")] public double? Total { get; set; }
        [JsonProperty("minimum")] public double? Minimum { get; set; }
        [JsonProperty("maximum")] public double? Maximum { get; set; }
        [JsonProperty("count")] public double? Count { get; set; }
    }
}
