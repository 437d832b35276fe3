namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A current one-time (TOTP) code and the seconds it stays valid.
/// </summary>
public class AuthOtpCode
{
    public string? Code { get; set; }
    public int RemainingSeconds { get; set; }
}
