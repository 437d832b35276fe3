/*
 * Wraps the "value" array of a Graph list response that carries app role assignments.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    public class AppRoleAssignments
    {
        [JsonProperty("value")]
        public AppRoleAssignment[] Value { get; set; }
    }
}
