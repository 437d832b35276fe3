using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Auth;

public class WebDavAuthLogin
{
    public string? Login { get; set; }
    public string? Password { get; set; }
    public bool IsExternal { get; set; }
    public string? TwoFactorCode { get; set; }
    public TwoFactorProvider? TwoFactorProvider { get; set; }
    public string? Recaptcha { get; set; }
    public string? Email { get; set; }
    public ExternalLoginType ExternalLoginType { get; set; }
    public string? Ip { get; set; }
}
