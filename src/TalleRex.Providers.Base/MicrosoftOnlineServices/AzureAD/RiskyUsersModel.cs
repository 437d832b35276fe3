using System.Collections.Generic;
using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The users Entra ID Protection flags as risky, or the API error that came instead (check HasErrors first).
/// </summary>
public class RiskyUsersModel
{
    public List<RiskyUserModel> RiskyUsers { get; set; } = new();
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
