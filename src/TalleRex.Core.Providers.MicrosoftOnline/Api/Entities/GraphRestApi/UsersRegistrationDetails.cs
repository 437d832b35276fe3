/*
 * Models Graph user registration details: one page of per-user MFA and admin status, with the
 * paging link and inherited HTTP error fields.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class UserRegistrationDetails
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("userPrincipalName")]
        public string UserPrincipalName { get; set; }
        [JsonProperty("userDisplayName")]
        public string UserDisplayName { get; set; }
        /// <summary>
        /// Plain bools, so a field missing from the JSON reads as false.
        /// </summary>
        [JsonProperty("isAdmin")]
        public bool IsAdmin { get; set; }
        [JsonProperty("isMfaRegistered")]
        public bool IsMfaRegistered { get; set; }
        [JsonProperty("isMfaCapable")]
        public bool IsMfaCapable { get; set; }
        /// <summary>
        /// Lists the registered authentication methods as Graph's strings; it is null when the
        /// field is absent.
        /// </summary>
        [JsonProperty("methodsRegistered")]
        public string[] MethodsRegistered { get; set; }
        [JsonProperty("defaultMfaMethod")]
        public string DefaultMfaMethod { get; set; }
        [JsonProperty("userPreferredMethodForSecondaryAuthentication")]
        public string UserPreferredMethodForSecondaryAuthentication { get; set; }
    }

    public class UsersRegistrationDetails : RestApiErrorModel
    {
        [JsonProperty("value")]
        public UserRegistrationDetails[] Value { get; set; } 
        /// <summary>
        /// Null on the last page; otherwise it holds the URL to request next.
        /// </summary>
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }
}
