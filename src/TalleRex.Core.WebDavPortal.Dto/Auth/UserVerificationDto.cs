/*
 * Tells which verification methods are allowed, a masked phone, whether the token is valid and an
 * optional error message.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public class UserVerificationDto
	{
		public bool AllowSms { get; set; }
		public bool AllowAuthenticator { get; set; }
		public bool AllowVerifiedId { get; set; }
		public string? MaskedPhone { get; set; }
		public bool IsTokenValid { get; set; }
		public string? ErrorMessage { get; set; }
	}
}
