using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    /// <summary>
    /// A delegated permission published by a service principal: Id is what an app requests,
    /// Value the scope name a grant holds (e.g. "User.Read").
    /// </summary>
    public class Oauth2PermissionScope
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }
    }
}
