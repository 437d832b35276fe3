/*
 * Lists the redirect URIs that an application registers under its web section.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    public class WebApplication
    {
        [JsonProperty("redirectUris")]
        public string[] RedirectUris { get; set; }
    }
}
