using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    /// <summary>
    /// Results of one oauth2PermissionGrants request without paging.
    /// </summary>
    public class OAuth2PermissionGrants
    {
        [JsonProperty("value")]
        public OAuth2PermissionGrantItem[] Value { get; set; }

        /// <summary>
        /// A delegated permission grant: ConsentType "AllPrincipals" is tenant-wide (admin)
        /// consent; Scope holds the space-separated scope names.
        /// </summary>
        public class OAuth2PermissionGrantItem
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("clientId")]
            public string ClientId { get; set; }

            [JsonProperty("consentType")]
            public string ConsentType { get; set; }

            [JsonProperty("principalId")]
            public string PrincipalId { get; set; }

            [JsonProperty("resourceId")]
            public string ResourceId { get; set; }

            [JsonProperty("scope")]
            public string Scope { get; set; }
        }
    }
}
