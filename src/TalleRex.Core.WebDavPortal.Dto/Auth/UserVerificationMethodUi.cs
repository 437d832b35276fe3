/*
 * Verification methods numbered 0 to 2, so an unset value is Sms.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public enum UserVerificationMethodUi
	{
		Sms,
		Authenticator,
		VerifiedId
	}
}
