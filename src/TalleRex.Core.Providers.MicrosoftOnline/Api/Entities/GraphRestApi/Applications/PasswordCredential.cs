/*
 * Describes one password credential on an application, with its validity window, display name,
 * hint and key id. Null fields are omitted on output.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    [JsonObject(MemberSerialization.OptIn, ItemNullValueHandling = NullValueHandling.Ignore)]
    public class PasswordCredential
    {
        [JsonProperty("displayName")]
        public string DisplayName { get;  set; }

        [JsonProperty("endDateTime")]
        public string EndDateTime { get;  set; }

        [JsonProperty("hint")]
        public string Hint { get;  set; }

        [JsonProperty("keyId")]
        public string KeyId { get; set; }

        /// <summary>
        /// Holds the secret value when the service returns one; while it is null the key is left
        /// out of the JSON.
        /// </summary>
        [JsonProperty("secretText")]
        public string SecretText { get;  set; }

        [JsonProperty("startDateTime")]
        public string StartDateTime { get;  set; }
    }
}
