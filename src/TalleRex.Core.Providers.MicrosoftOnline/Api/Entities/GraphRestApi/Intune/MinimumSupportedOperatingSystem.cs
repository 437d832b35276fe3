/*
 * Holds flags for the minimum supported Windows release. Each flag is a boolean written under its
 * exact JSON key, and every unset flag serializes as false rather than being omitted.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    public class MinimumSupportedOperatingSystem
    {
        /// <summary>
        /// Property names drop the underscores that the JSON keys contain, so match on the
        /// attribute value and not on the property name.
        /// </summary>
        [JsonProperty("v8_0")]
        public bool V80 { get; set; }

        [JsonProperty("v8_1")]
        public bool V81 { get; set; }

        [JsonProperty("v10_0")]
        public bool V100 { get; set; }

        [JsonProperty("v10_1607")]
        public bool V101607 { get; set; }

        [JsonProperty("v10_1703")]
        public bool V101703 { get; set; }

        [JsonProperty("v10_1709")]
        public bool V101709 { get; set; }

        [JsonProperty("v10_1803")]
        public bool V101803 { get; set; }

        [JsonProperty("v10_1809")]
        public bool V101809 { get; set; }

        [JsonProperty("v10_1903")]
        public bool V101903 { get; set; }

        [JsonProperty("v10_1909")]
        public bool V101909 { get; set; }

        [JsonProperty("v10_2004")]
        public bool V102004 { get; set; }

        /// <summary>
        /// The key and the property name contain the same characters, so keep them identical if
        /// either one is edited.
        /// </summary>
        [JsonProperty("v10_2H20")]
        public bool V102H20 { get; set; }

        [JsonProperty("v10_21H1")]
        public bool V1021H1 { get; set; }

    }
}
