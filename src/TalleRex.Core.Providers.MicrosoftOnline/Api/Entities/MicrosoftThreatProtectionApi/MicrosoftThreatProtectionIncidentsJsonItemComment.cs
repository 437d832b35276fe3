/*
 * Maps one incident comment: its text, author and creation time, with the time left as a raw JSON
 * string.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

public class MicrosoftThreatProtectionIncidentsJsonItemComment
{
    [JsonProperty( "comment" )]
    public string Comment { get; set; }

    [JsonProperty( "createdBy" )]
    public string CreatedBy { get; set; }

    [JsonProperty( "createdTime" )]
    public string CreatedTime { get; set; }
}
