/*
 * Two-factor sign-in methods; None is zero, the enum's default value.
 */
namespace TalleRex.Core.WebPortal.Dto.Users;

public enum TwoFactorProviderUi
{
    None = 0,
    EmailCode = 1,
    OneTimePassword = 2,
    SmsCode = 3,
}
