/*
 * Holds one login request from a client: credentials, external login, two-factor code and
 * provider, captcha response and new password.
 */
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public sealed class AuthLoginUi
    {
        public string? Login { get; set; }

        public string? Password { get; set; }

        public bool IsExternal { get; set; }

        public string? TwoFactorCode { get; set; }

        public TwoFactorProviderUi? TwoFactorProvider { get; set; }
        public string? Recaptcha { get; set; }
        public string? NewPassword { get; set; }
        /// <summary>
        /// Any nullable member may be left out; an omitted ExternalLoginType falls back to its
        /// enum's zero value.
        /// </summary>
        public ExternalLoginTypeUi ExternalLoginType { get; set; }
    }
}
