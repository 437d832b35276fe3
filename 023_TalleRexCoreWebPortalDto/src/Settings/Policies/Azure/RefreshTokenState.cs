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
}
