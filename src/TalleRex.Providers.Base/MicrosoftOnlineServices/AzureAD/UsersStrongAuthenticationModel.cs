using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The authentication registration of a tenant's member users (guests left out), or the API error
/// that came instead (check HasErrors first); UsersStrongAuthentication stays null when there are none.
/// </summary>
public class UsersStrongAuthenticationModel
{
    public UserStrongAuthentication[] UsersStrongAuthentication { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
