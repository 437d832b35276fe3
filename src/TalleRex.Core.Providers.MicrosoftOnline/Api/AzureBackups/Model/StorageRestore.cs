/*
 * Deserialization model for a single entity whose properties list restorable start and end time
 * ranges.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups.Model;
public class RestorableTimeRangeResponse : EntityBase<RestorableTimeRangeProperties>;
public class RestorableTimeRangeProperties
{
    [JsonProperty("restorableTimeRanges")] public RestorableTimeRange[] RestorableTimeRanges { get; set; }
}

public class RestorableTimeRange
{
    [JsonProperty("startTime")] public DateTime StartTime { get; set; }
    [JsonProperty("endTime")] public DateTime EndTime { get; set; }
}
