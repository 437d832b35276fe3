namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    /// <summary>
    /// None is the default value 0.
    /// </summary>
    public enum TwoFactorProviderUi
    {
        None,
        EmailCode,
        OneTimePassword,
        SmsCode,
        /// <summary>No two-factor provider (None).</summary>
        Off = None,
        /// <summary>Authenticator app: the one-time password provider.</summary>
        OTP = OneTimePassword
    }
}
