using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Auth;

public class ExternalAuthResult
{
    public ExternalAuthResultCode Result { get; set; }
    public string? UserName { get; set; }
    public string? Identity { get; set; }
    public string? ExternalToken { get; set; }
    public ExternalLoginType LoginType { get; set; }
    public string? LogoutUrl { get; set; }
    public ExternalAuthResultPeer[]? Peers { get; set; }
    public string? RedirectUrl { get; set; }
    public string? AuthToken { get; set; }
    public string? NameIdentifier { get; set; }
    public string? ClientSecretKey { get; set; }
    public UserPasswordPolicy? PasswordPolicy { get; set; }
}
