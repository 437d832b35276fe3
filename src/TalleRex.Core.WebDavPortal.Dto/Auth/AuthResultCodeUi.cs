namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    /// <summary>
    /// InvalidModel is 4 and InvalidRecaprcha is pinned to 5, so the values that follow it are 6
    /// and 7.
    /// </summary>
    public enum AuthResultCodeUi
    {
        Success,
        TwoFactorRequired,
        InvalidLoginPassword,
        InvalidTwoFactor,
        InvalidModel,
        InvalidRecaprcha = 5,
        AuthenticatorOtpNotSetup,
        TwoFactorResendTooSoon
    }
}
