using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;

/// <summary>
/// One page of the Azure Monitor activity log (eventtypes/management/values).
/// </summary>
public class AzureActivityLogEvents
{
    [JsonProperty("value")] public AzureActivityLogEvent[] Items { get; set; }
    [JsonProperty("nextLink")] public string NextLink { get; set; }
}
