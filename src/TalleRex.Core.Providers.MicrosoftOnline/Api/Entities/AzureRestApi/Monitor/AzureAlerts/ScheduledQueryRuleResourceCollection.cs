/*
 * One page of scheduled query rules; NextLink holds the address of a further page when the service
 * returns one.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts;

public class ScheduledQueryRuleResourceCollection
{
    [JsonProperty("nextLink")]
    public string NextLink { get; set; }

    [JsonProperty("value")]
    public ScheduledQueryRuleResource[] ScheduledQueryRules { get; set; }
}
