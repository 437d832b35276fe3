using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;

/// <summary>
/// One table of a Log Analytics workspace and how long its data is kept.
/// </summary>
public class AzureLogAnalyticsTableItem
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("properties")]
    public TableProperties Properties { get; set; }

    public class TableProperties
    {
        [JsonProperty("retentionInDays")]
        public int? RetentionInDays { get; set; }

        [JsonProperty("totalRetentionInDays")]
        public int? TotalRetentionInDays { get; set; }

        [JsonProperty("plan")]
        public string Plan { get; set; }
    }
}
