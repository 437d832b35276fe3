using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;

/// <summary>
/// Request body for adding a Microsoft Defender for Endpoint incident comment
/// </summary>
public class MicrosoftThreatProtectionIncidentsAddCommentRequest
{
    /// <summary>
    /// Sole field of the request body. A null Comment is written as JSON null by default.
    /// </summary>
    [JsonProperty( "comment" )]
    public string Comment { get; set; }
}
