using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The security alerts of a tenant, or the API error that came instead (check HasErrors first);
/// SecurityAlerts stays null when there are none.
/// </summary>
public class SecurityAlertsModel
{
    public SecurityAlert[] SecurityAlerts { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
