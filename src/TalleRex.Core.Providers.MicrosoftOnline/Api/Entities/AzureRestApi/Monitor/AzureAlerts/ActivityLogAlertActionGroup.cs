/*
 * Refers to one action group by id. Webhook properties are typed as object, so any JSON shape
 * passes through.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts
{
    public class ActivityLogAlertActionGroup 
    {
        [JsonProperty("actionGroupId")]
        public string ActionGroupId { get; set; }

        [JsonProperty("webhookProperties")]
        public object WebhookProperties { get; set; }
    }
}
