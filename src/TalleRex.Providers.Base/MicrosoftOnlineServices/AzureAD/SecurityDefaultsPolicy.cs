using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The Entra ID security defaults policy of a tenant, or the Graph error that came instead (check
/// HasErrors first).
/// </summary>
public class SecurityDefaultsPolicy
{
    public string DisplayName { get; set; }
    public string Description { get; set; }
    public bool IsEnabled { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
