using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

/// <summary>
/// Microsoft 365 Defender incidents JSON object
/// </summary>
public class MicrosoftThreatProtectionIncidentsJson : RestApiErrorModel
{
    /// <summary>
    /// Odata context for the request
    /// </summary>
    [JsonProperty( "@odata.context" )]
    public string OdataContext { get; set; }

    /// <summary>
    /// Count of the number of incidents found
    /// </summary>
    [JsonProperty( "@odata.count" )]
    public long OdataCount { get; set; }

    /// <summary>
    /// Array of incidents
    /// </summary>
    [JsonProperty( "value" )]
    public MicrosoftThreatProtectionIncidentsJsonItem[] Items { get; set; }
}
