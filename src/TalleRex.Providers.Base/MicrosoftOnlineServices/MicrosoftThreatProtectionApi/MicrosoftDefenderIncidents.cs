using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// A list of Microsoft 365 Defender incidents with the total the API reported (Count may exceed
/// Incidents.Count), or the API error that came instead (check HasErrors first).
/// </summary>
public class MicrosoftDefenderIncidents
{
    public long Count { get; set; }
    public List<MicrosoftDefenderIncident> Incidents { get; set; } = new();
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
