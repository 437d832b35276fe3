namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum VerifiedIdPresentationStatusUi
	{
		Created,
		Retrieved,
		Verified,
		Error,
		Expired
	}
}
