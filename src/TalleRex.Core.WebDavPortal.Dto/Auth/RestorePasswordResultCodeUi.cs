/*
 * Password restore outcomes, valued by position from PasswordChanged (0) to RecaptchaRequired (4).
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum RestorePasswordResultCodeUi
    {
        PasswordChanged,
        Used,
        SystemError,
        InvalidCode,
        RecaptchaRequired
    }
}
