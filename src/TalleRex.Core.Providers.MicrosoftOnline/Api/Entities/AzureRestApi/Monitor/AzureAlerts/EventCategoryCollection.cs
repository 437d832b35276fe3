/*
 * Wraps the value array of event categories, each held as a LocalizableString.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts
{
    public class EventCategoryCollection
    {
        [JsonProperty("value")]
        public LocalizableString[] EventCategories { get; set; }

    }
}
