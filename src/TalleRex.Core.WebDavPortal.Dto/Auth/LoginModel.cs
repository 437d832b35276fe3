/*
 * Collects login input: credentials, an external-login flag and type, a two-factor code and
 * provider, a reCAPTCHA response and an email.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public sealed class LoginModel
	{
		public string? Login { get; set; }
		public string? Password { get; set; }
		public bool IsExternal { get; set; }
		public string? TwoFactorCode { get; set; }
		public TwoFactorProviderUi? TwoFactorProvider { get; set; }
		public string? Recaptcha { get; set; }
		public string? Email { get; set; }
		public ExternalLoginTypeUi ExternalLoginType { get; set; }
	}
}
