/*
 * Specialises DataSource with typed Windows event properties. The new Properties hides the base
 * member, so a DataSource-typed reference reads the base object property instead.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public class DataSourceWindowsEvent : DataSource
    {
        [JsonProperty("properties")]
        public new WindowsEventProperties Properties { get; set; }
    }

    public class WindowsEventProperties
    {
        [JsonProperty("eventLogName")]
        public string EventLogName { get; set; }
    }
}
