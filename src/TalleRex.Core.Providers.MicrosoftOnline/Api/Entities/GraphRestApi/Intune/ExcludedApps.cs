/*
 * Builds the Graph excludedApps object for Office app requests, with a fixed OData type and one
 * flag per Office application.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class ExcludedApps
    {
        /// <summary>
        /// Get-only and constant, so every serialized instance carries this type and
        /// deserialization leaves it untouched.
        /// </summary>
        [JsonProperty("@odata.type")]
        public string OdataType { get { return "#microsoft.graph.excludedApps"; } }
        /// <summary>
        /// Each flag is a plain bool, so every application is written, and any flag that was not
        /// set goes out as false.
        /// </summary>
        [JsonProperty("access")]
        public bool Access { get; set; }
        [JsonProperty("bing")]
        public bool Bing { get; set; }
        [JsonProperty("excel")]
        public bool Excel { get; set; }
        [JsonProperty("groove")]
        public bool Groove { get; set; }
        [JsonProperty("infoPath")]
        public bool InfoPath { get; set; }
        [JsonProperty("lync")]
        public bool Lync { get; set; }
        [JsonProperty("oneDrive")]
        public bool OneDrive { get; set; }
        [JsonProperty("oneNote")]
        public bool OneNote { get; set; }
        [JsonProperty("outlook")]
        public bool Outlook { get; set; }
        [JsonProperty("powerPoint")]
        public bool PowerPoint { get; set; }
        [JsonProperty("publisher")]
        public bool Publisher { get; set; }
        [JsonProperty("sharePointDesigner")]
        public bool SharePointDesigner { get; set; }
        [JsonProperty("teams")]
        public bool Teams { get; set; }
        [JsonProperty("visio")]
        public bool Visio { get; set; }
        [JsonProperty("word")]
        public bool Word { get; set; }
    }
}
