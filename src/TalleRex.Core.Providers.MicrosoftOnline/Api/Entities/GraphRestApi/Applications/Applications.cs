/*
 * Wraps the "value" array of a Graph list response that carries application registrations.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications
{
    public class Applications
    {
        [JsonProperty("value")]
        public Application[] Value { get; set; }
    }
}
