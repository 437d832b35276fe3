namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// External identity provider a login goes through; AzureADOAuth matches the portals' Microsoft = 1.
/// </summary>
public enum ExternalLoginType
{
    AzureADOAuth = 1,
    WebDAVAuth = 2
}
