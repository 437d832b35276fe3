/*
 * Reads a user's per-user MFA state from a Graph authentication requirements response as a plain
 * string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class GraphUserAuthenticationMethodRequirements
    {
        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
        [JsonProperty("perUserMfaState")]
        public string PerUserMfaState { get; set; }
    }
}
