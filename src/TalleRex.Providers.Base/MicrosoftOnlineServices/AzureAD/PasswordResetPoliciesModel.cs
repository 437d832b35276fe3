using System.Collections.Generic;
using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's self-service password reset policy with the groups it is enabled for, or the
/// HTTP error that came instead (check HasErrors first).
/// </summary>
public class PasswordResetPoliciesModel
{
    public PasswordResetPoliciesEnabledStatus EnabledStatus { get; set; }
    public List<UserAdInfoModel> EnabledGroups { get; set; } = new();
    public bool HasErrors { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
