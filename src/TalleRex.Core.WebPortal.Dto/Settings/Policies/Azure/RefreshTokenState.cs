namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
/// <summary>
/// NotSet is last (3), so an unset field reads as Ok (0).
/// </summary>
public enum RefreshTokenState
{
	Ok,
	Failed,
	NoRefreshTokenExists,
	NotSet,
	// The names the policy editors use: Active/OK is Ok, Missing is NoRefreshTokenExists; Processing
	// (also Loading) is the state while the token is still being checked.
	Active = Ok,
	OK = Ok,
	Missing = NoRefreshTokenExists,
	Processing = NotSet + 1,
	Loading = Processing,
}
