using System.Collections.Generic;
using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The risky sign-ins of a tenant, or the API error that came instead (check HasErrors first).
/// </summary>
public class RiskySignInsModel
{
    public List<RiskySignIn> RiskySignIns { get; set; } = new();
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
