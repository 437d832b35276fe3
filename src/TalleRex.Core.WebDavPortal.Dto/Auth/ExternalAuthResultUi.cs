/*
 * Result of an external sign-in: outcome code, user name, identity, external token, login type and
 * an optional logout URL.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public class ExternalAuthResultUi
	{
		public ExternalAuthResultCodeUi Result { get; set; }
		public string? UserName { get; set; }
		public string? Identity { get; set; }
		public string? ExternalToken { get; set; }
		public ExternalLoginTypeUi LoginType { get; set; }
		public string? LogoutUrl { get; set; }
	}
}
