namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// Outcome of a login; members match the portals' AuthResultCodeUi by name, with OldPasswordExpired
/// (a login that succeeded on a password past its age) after them.
/// </summary>
public enum AuthResultCode
{
    Success,
    TwoFactorRequired,
    InvalidLoginPassword,
    InvalidTwoFactor,
    AccountIsBlocked,
    InvalidRecaprcha,
    PasswordExpired,
    NewPasswordInvalid,
    NewPasswordUsed,
    NewPasswordErrorSaving,
    PasswordChanged,
    FirstInstall,
    RequireExternalLogin,
    AuthenticatorOtpNotSetup,
    SuccessExternalLoginRequired,
    Error,
    OldPasswordExpired
}
