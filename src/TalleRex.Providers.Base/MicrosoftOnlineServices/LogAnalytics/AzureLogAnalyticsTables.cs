using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;

/// <summary>
/// The tables of a Log Analytics workspace (Microsoft.OperationalInsights/workspaces/tables).
/// </summary>
public class AzureLogAnalyticsTables
{
    [JsonProperty("value")]
    public AzureLogAnalyticsTableItem[] Items { get; set; }
}
