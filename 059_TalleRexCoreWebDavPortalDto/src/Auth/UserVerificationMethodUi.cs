namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public enum UserVerificationMethodUi
	{
		Mobile,
		Authenticator,
		VerifiedId
	}
}
