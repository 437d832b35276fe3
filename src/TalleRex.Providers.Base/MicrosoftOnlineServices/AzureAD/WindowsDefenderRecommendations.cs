using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The Defender for Endpoint security recommendations of a tenant, or the API error that came instead
/// (check HasErrors first).
/// </summary>
public class WindowsDefenderRecommendations
{
    public List<WindowsDefenderRecommendation> Recommendations { get; set; } = new();
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
