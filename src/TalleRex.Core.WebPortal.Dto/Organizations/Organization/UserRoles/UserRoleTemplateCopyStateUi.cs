namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleTemplateCopyStateUi
{
	/// <summary>
	/// Matches is 0, so an unset copy state reads as Matches, not Unknown.
	/// </summary>
	Matches,
	Changed,
	Unknown,
	// The names the user role template pages use: a copy that matches its template has not diverged.
	NotDiverged = Matches,
	Diverged = Changed,
}
