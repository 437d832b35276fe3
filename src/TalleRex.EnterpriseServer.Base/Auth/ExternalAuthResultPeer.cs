namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// One of the panel users an external identity may sign in as.
/// </summary>
public class ExternalAuthResultPeer
{
    public int UserId { get; set; }
    public string? UserName { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? Token { get; set; }
}
