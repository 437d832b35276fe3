using System.Collections.Generic;
using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's risky sign-ins, or the Graph error that came instead (check HasErrors first).
/// </summary>
public class RiskySignInsModel
{
    public List<RiskySignIn> RiskySignIns { get; set; } = new();
    public string? ApiUrl { get; set; }
    public bool HasErrors { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
