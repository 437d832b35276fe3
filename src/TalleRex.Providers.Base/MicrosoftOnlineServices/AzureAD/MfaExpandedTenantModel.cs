using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's per-user MFA (phone call) settings, or the API error that came instead (check
/// HasErrors first). IsSettingsExist is false when the tenant has no such settings.
/// </summary>
public class MfaExpandedTenantModel
{
    public bool IsSettingsExist { get; set; }
    public string CallerId { get; set; }
    public bool SayExtensionDigits { get; set; }
    public int PinAttempts { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
