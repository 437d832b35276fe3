/*
 * Models a Graph application registration as it is read from or sent to the service. The scalar
 * fields identify it and its audience, and nested objects carry redirect URIs for public and web
 * clients, requested API permissions and password or certificate credentials. Each JSON key is
 * fixed by its attribute, so renaming a C# property does not change the wire format.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    /// <summary>
    /// OptIn limits serialization to members marked JsonProperty, and the null handling drops null
    /// properties, so unset sections such as web or keyCredentials are left out of a request body.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn, ItemNullValueHandling = NullValueHandling.Ignore)]
    public class Application
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Maps the JSON appId, which is a separate identifier from the object id above.
        /// </summary>
        [JsonProperty("appId")]
        public string ApplicationId { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("publisherDomain")]
        public string PublisherDomain { get; set; }

        [JsonProperty("signInAudience")]
        public string SignInAudience { get; set; }

        [JsonProperty("publicClient")]
        public PublicClient PublicClient { get; set; }

        [JsonProperty("web")]
        public WebApplication Web { get; set; }

        [JsonProperty("requiredResourceAccess")]
        public RequiredResourceAccess[] RequiredResourceAccess { get; set; }

        [JsonProperty("passwordCredentials")]
        public PasswordCredential[] PasswordCredentials { get; set; }

        [JsonProperty("keyCredentials")]
        public KeyCredential[] KeyCredentials { get; set; }
    }
}
