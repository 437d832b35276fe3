/*
 * Lists the redirect URIs that an application registers under its publicClient section.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    public class PublicClient
    {
        [JsonProperty("redirectUris")]
        public string[] RedirectUris { get; set; }
    }
}
