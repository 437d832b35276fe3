/*
 * Describes one certificate credential on an application. Null fields are left out when
 * serialized, so a request body carries only the fields that have been set.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    [JsonObject(MemberSerialization.OptIn, ItemNullValueHandling = NullValueHandling.Ignore)]
    public class KeyCredential
    {
        [JsonProperty("customKeyIdentifier")]
        public string CustomKeyIdentifier { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Dates stay as raw strings, so this class does no parsing or time zone conversion.
        /// </summary>
        [JsonProperty("endDateTime")]
        public string EndDateTime { get; set; }

        [JsonProperty("keyId")]
        public string KeyId { get; set; }

        [JsonProperty("startDateTime")]
        public string StartDateTime { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("usage")]
        public string Usage { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }
    }
}
