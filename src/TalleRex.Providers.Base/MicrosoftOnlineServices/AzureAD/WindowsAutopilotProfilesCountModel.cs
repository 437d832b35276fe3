using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The number of Windows Autopilot deployment profiles of a tenant, or the Graph error that
/// came instead (check HasErrors before reading Count).
/// </summary>
public class WindowsAutopilotProfilesCountModel
{
    public long Count { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
