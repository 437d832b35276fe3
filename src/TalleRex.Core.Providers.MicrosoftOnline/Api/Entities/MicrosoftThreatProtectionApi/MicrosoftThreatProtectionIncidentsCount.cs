using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

/// <summary>
/// Microsoft 365 Defender incident count JSON object
/// </summary>
public class MicrosoftThreatProtectionIncidentsCount : RestApiErrorModel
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
}
