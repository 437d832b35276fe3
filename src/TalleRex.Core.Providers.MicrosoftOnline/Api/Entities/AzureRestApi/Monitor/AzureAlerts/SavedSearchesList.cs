/*
 * Wraps the value array of saved searches, each a SavedSearch.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts
{
    public class SavedSearchesList
    {
        [JsonProperty("value")]
        public SavedSearch[] SavedSearches { get; set; }
    }
}
