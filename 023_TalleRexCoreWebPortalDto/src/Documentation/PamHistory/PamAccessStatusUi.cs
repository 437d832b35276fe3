namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

/// <summary>
/// Starts at 1, so a default zero is not a valid status.
/// </summary>
public enum PamAccessStatusUi
{
	Request = 1,
	Active = 2,
	Revoked = 3,
	Expired = 4
}
