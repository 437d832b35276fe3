namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

/// <summary>
/// Starts at 1; a default zero is not a valid status.
/// </summary>
public enum PamRequestStatus
{
	Pending = 1,
	Approved = 2,
	Declined = 3,
	Expired = 4,
	Withdrawn = 5,
	// The PAM access history's name for a request its user withdrew.
	Canceled = Withdrawn
}
