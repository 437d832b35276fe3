using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The Apple VPP tokens of a tenant, or the Graph error that came instead (check HasErrors first).
/// </summary>
public class IntuneAppleVppTokensModel
{
    public IntuneAppleVppToken[] Tokens { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
