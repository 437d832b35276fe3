/*
 * Wraps the service's value array of generic data sources; it is null when the key is absent.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public class DataSourceListResult
    {
        [JsonProperty("value")]
        public DataSource[] DataSources { get; set; }
    }
}
