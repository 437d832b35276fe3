namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    /// <summary>
    /// Value 4 is skipped and InvalidRecaprcha is pinned to 5, so the values that follow it are 6
    /// and 7.
    /// </summary>
    public enum AuthResultCodeUi
    {
        Success,
        TwoFactorRequired,
        InvalidLoginPassword,
        InvalidTwoFactor,
        InvalidRecaprcha = 5,
        AuthenticatorOtpNotSetup,
        TwoFactorResendTooSoon
    }
}
