/*
 * Two-factor methods numbered 0 to 3, so an unset provider is None.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum TwoFactorProviderUi
    {
        None,
        EmailCode,
        OneTimePassword,
        SmsCode
    }
}
