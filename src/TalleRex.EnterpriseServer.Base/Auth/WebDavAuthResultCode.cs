namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// Outcome of a WebDAV portal login; values line up with the portal's AuthResultCodeUi.
/// </summary>
public enum WebDavAuthResultCode
{
    Ok,
    TwoFactorRequired,
    InvalidLoginPassword,
    InvalidTwoFactor,
    InvalidRecaprcha = 5,
    AuthenticatorOtpNotSetup,
    TwoFactorResendTooSoon
}
