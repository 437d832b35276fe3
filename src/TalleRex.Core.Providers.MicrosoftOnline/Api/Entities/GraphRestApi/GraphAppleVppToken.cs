/*
 * Maps a JSON "value" array into Items, with the OData context and inherited RestApiErrorModel
 * members.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

public class GraphAppleVppToken : RestApiErrorModel
{
    [JsonProperty( "@odata.context" )]
    public string OdataContext { get; set; }


    [JsonProperty( "value" )]
    public GraphAppleVppTokenItem[] Items { get; set; }
}
