using System.Collections.Generic;
using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The Secure Score snapshots of a tenant in the order the API returned them, or the API error
/// that came instead (check HasErrors first).
/// </summary>
public class SecureScoresModel
{
    public List<SecureScoreModel> SecureScores { get; set; } = new();
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
