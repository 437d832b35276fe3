namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

/// <summary>
/// Starts at 1, so a default zero is not a valid status.
/// </summary>
public enum PamAccessStatusUi
{
	Request = 1,
	Active = 2,
	Revoked = 3,
	Expired = 4,
	// The PAM pages' names: access granted (accepted) is Active; Denied, access refused, is a state of its own.
	AccessGranted = Active,
	Accepted = Active,
	Denied = 5
}
