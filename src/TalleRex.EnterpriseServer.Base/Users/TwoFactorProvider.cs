namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Second factor of a login; values match the portals' TwoFactorProviderUi.
/// </summary>
public enum TwoFactorProvider
{
    None = 0,
    Email = 1,
    OTP = 2,
    /// <summary>Authenticator app: the one-time password provider.</summary>
    Authenticator = OTP,
    SMS = 3
}
