/*
 * Five presentation statuses, valued by position from Requested (0) to Expired (4).
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum VerifiedIdPresentationStatusUi
	{
		Requested,
		ProofGenerated,
		Presented,
		Failed,
		Expired
	}
}
