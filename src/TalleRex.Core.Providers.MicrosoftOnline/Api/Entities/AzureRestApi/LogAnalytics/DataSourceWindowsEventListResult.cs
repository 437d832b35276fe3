/*
 * Wraps the value array of Windows event data sources, each with typed properties.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public class DataSourceWindowsEventListResult
    { 
        [JsonProperty("value")]
        public DataSourceWindowsEvent[] DataSources { get; set; }
    }
}
