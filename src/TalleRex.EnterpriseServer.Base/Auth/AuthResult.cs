using System.Collections.Generic;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// Result of a login: the code, and for a signed-in user the identity the portal builds its claims from.
/// </summary>
public class AuthResult : AuthResultBase<AuthResultCode>
{
    public string? UserName { get; set; }
    public string? AuthToken { get; set; }
    public List<TwoFactorProvider>? TwoFactorProviders { get; set; }
    public int UserId { get; set; }
    public int EffectiveUserId { get; set; }
    public int OwnerId { get; set; }
    public string? Email { get; set; }
    public string? CountryState { get; set; }
    public UserRole Role { get; set; }
    public bool IsPeer { get; set; }
    public int PeerRoleId { get; set; }
    public int EffectivePeerRoleId { get; set; }
    public int AccountType { get; set; }
    public List<AuthPermission> Permissions { get; set; } = new List<AuthPermission>();
    public UserPasswordPolicy? PasswordPolicy { get; set; }
    public string? AuthToken2FA { get; set; }
    public int CustomerOrganizationId { get; set; }
    public bool ConfirmEmail { get; set; }
    public ExternalAuthResultPeer? Peer { get; set; }
    public string? NameIdentifier { get; set; }
    public string? PhoneNumberDetails { get; set; }
}
