namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// Access granted to the signed-in user on one page (or "Page.Control"), as the portal puts it into
/// the permissions claim.
/// </summary>
public class AuthPermission
{
    public string PageControlName { get; set; }
    public int AccessType { get; set; }
}
