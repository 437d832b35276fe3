/*
 * Holds a Graph list response of Intune apps: its context, its count and the "value" list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class IntuneAppsResponse
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }

        [JsonProperty("@odata.count")]
        public int OdataCount { get; set; }

        [JsonProperty("value")]
        public List<IntuneAppApi> Value { get; set; }
    }
}
