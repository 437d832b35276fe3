/*
 * Outcome of a login step: result code, user name, token, available two-factor providers, the
 * current provider and a reCAPTCHA flag.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public class AuthResultUi
    {
        public AuthResultCodeUi Result { get; set; }
        public string? UserName { get; set; }
        public string? AuthToken { get; set; }
        public List<TwoFactorProviderUi>? TwoFactorProviders { get; set; }
        public bool IsRecaptchaRequired { get; set; }
        public TwoFactorProviderUi? CurrentTwoFactorProvider { get; set; }
    }
}
