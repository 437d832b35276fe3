using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// policies/identitySecurityDefaultsEnforcementPolicy. Read-only values stay null in an update,
    /// which leaves them out of the PATCH body.
    /// </summary>
    public class GraphSecurityDefaultsPolicy : RestApiErrorModel
    {
        [JsonProperty("id")]
        public string? Id { get; set; }
        [JsonProperty("displayName")]
        public string? DisplayName { get; set; }
        [JsonProperty("description")]
        public string? Description { get; set; }
        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }
    }
}
