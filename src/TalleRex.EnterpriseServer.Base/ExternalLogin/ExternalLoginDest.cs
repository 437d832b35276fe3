namespace TalleRex.EnterpriseServer.Base.ExternalLogin;

/// <summary>
/// Where an external (e.g. Microsoft) sign-in was started from, so the flow returns there.
/// </summary>
public enum ExternalLoginDest
{
    WebPortal,
    WebDAV,
    WebDAVWeb,
    Self
}
