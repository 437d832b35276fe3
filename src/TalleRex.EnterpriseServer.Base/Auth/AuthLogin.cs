using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// A login attempt as the portal passes it on: credentials, second factor and the caller's address.
/// </summary>
public class AuthLogin
{
    public string? Login { get; set; }
    public string? Password { get; set; }
    public bool IsExternal { get; set; }
    public string? TwoFactorCode { get; set; }
    public TwoFactorProvider? TwoFactorProvider { get; set; }
    public string? Recaptcha { get; set; }
    public string? NewPassword { get; set; }
    public ExternalLoginType ExternalLoginType { get; set; }
    public string? Ip { get; set; }
    public UserPasswordPolicy? PasswordPolicy { get; set; }
    public string? AuthToken2FA { get; set; }
    public int CustomerOrganizationId { get; set; }
    public bool ConfirmEmail { get; set; }
    public string? NameIdentifier { get; set; }
    public ExternalAuthResultPeer? Peer { get; set; }
    public string? PhoneNumberDetails { get; set; }
    public string? SerializedPasswordPolicyResult { get; set; }
    public KeyValue[]? Parameters { get; set; }
}
