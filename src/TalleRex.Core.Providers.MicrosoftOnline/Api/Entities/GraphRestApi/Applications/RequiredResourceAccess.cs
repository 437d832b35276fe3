/*
 * Names one resource application and the permissions an application requests from it.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    public class RequiredResourceAccess
    {
        [JsonProperty("resourceAppId")]
        public string ResourceAppId { get; set; }

        /// <summary>
        /// Each entry gives one permission id and its type for the resource named above.
        /// </summary>
        [JsonProperty("resourceAccess")]
        public ResourceAccess[] ResourceAccess { get; set; }
    }
}
