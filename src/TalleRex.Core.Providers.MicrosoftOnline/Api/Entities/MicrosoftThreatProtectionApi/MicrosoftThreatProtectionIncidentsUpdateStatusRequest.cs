using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

/// <summary>
/// Request body for updating a Microsoft Defender for Endpoint incident status
/// </summary>
public class MicrosoftThreatProtectionIncidentsUpdateStatusRequest
{
    /// <summary>
    /// Sole field of the request body. A null Status is written as JSON null by default.
    /// </summary>
    [JsonProperty( "status" )]
    public string Status { get; set; }
}
