/*
 * Holds the JSON "value" array of Domain objects as Value.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

public class Domains
{
    [JsonProperty( "value" )]
    public Domain[] Value { get; set; }
}
