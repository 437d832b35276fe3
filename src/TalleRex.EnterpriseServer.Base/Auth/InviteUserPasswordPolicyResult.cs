using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// The invited user behind a link code, with the password policy the new password must meet.
/// </summary>
public class InviteUserPasswordPolicyResult
{
    public string UserName { get; set; } = string.Empty;
    public bool? IsPeer { get; set; }
    public UserPasswordPolicy? Policy { get; set; }
    public UserPasswordPolicy? PasswordPolicy { get; set; }
    public string? ErrorName { get; set; }
    public int ErrorCode { get; set; }
}
