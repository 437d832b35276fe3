/*
 * Holds one Microsoft Graph app role assignment: the principal, the resource and the role on that
 * resource, each identified by a string, plus the assignment's own id.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    public class AppRoleAssignment
    {
        [JsonProperty("principalId")]
        public string PrincipalId { get; set; }

        [JsonProperty("resourceId")]
        public string ResourceId { get; set; }

        [JsonProperty("appRoleId")]
        public string AppRoleId { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
