namespace TalleRex.EnterpriseServer.Base.ExternalLogin;

/// <summary>
/// Outcome of one step of an external sign-in: either the identity found, or (while the provider's
/// flow is not finished) the URL to send the browser to next.
/// </summary>
public class ExternalLoginResponse
{
    public string Identity { get; set; }
    public string RedirectUrl { get; set; }
}
