using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// The number of Microsoft 365 Defender incidents the API reported, or the API error that came instead
/// (check HasErrors before reading Count).
/// </summary>
public class MicrosoftDefenderIncidentsCountModel
{
    public long Count { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
