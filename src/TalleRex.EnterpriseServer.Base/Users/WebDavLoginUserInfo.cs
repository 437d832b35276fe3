namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// The signed-in WebDAV portal user, as the chat beacon script names it.
/// </summary>
public class WebDavLoginUserInfo
{
    public string? LoginName { get; set; }
    public string? AccountName { get; set; }
    public string? DisplayName { get; set; }
}
