/*
 * Maps a displayConcealedNames flag alongside the members inherited from RestApiErrorModel.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;

public class GraphAdminReportSettings : RestApiErrorModel
{
    [JsonProperty( "displayConcealedNames" )]
    public bool DisplayConcealedNames { get; set; }
}
