/*
 * Newtonsoft.Json model of one workspace data source. Kind is read and written as its enum member
 * name through StringEnumConverter, so an unrecognised kind string fails deserialization.
 * Properties is typed as object and accepts any JSON shape.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public class DataSource
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("kind")]
        [JsonConverter(typeof(StringEnumConverter))]
        public DataSourceKind Kind { get; set; }


        [JsonProperty("name")]
        public string Name { get; set; }


        [JsonProperty("properties")]
        public object Properties { get; set; }
    }
}
