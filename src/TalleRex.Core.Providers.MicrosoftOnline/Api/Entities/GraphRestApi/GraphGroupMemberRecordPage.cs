/*
 * Maps one page of group member records plus its "@odata.nextLink".
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

public class GraphGroupMemberRecordPage
{
    [JsonProperty( "value" )]
    public GraphGroupMemberRecord[] Value { get; set; }

    /// <summary>
    /// Null when the key is absent.
    /// </summary>
    [JsonProperty( "@odata.nextLink" )]
    public string NextLink { get; set; }
}
