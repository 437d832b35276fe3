/*
 * One page of metric alert rules; NextLink holds the address of a further page when the service
 * returns one.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts
{
    public class MetricAlertResourceCollection
    {
        [JsonProperty("nextLink")]
        public string NextLink { get; set; }

        [JsonProperty("value")]
        public MetricAlertResource[] MetricAlertResources { get; set; }
    }
}
