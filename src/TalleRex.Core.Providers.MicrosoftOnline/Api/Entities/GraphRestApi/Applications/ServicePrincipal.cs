using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    /// <summary>
    /// A service principal (enterprise application) of a tenant. Nulls are left out, so a new one
    /// is created by sending only its AppId.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn, ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ServicePrincipal
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("appId")]
        public string AppId { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("passwordCredentials")]
        public PasswordCredential[] PasswordCredentials { get; set; }

        /// <summary>
        /// The delegated permissions the application publishes; a grant names them by Value.
        /// </summary>
        [JsonProperty("oauth2PermissionScopes")]
        public Oauth2PermissionScope[] Oauth2PermissionScopes { get; set; }
    }
}
