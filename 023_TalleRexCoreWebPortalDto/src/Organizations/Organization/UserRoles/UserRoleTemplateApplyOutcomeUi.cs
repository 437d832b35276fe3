namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleTemplateApplyOutcomeUi
{
	/// <summary>
	/// Numbered 0 to 8 by position; the three Would members take 6 to 8.
	/// </summary>
	Created,
	Updated,
	Unchanged,
	Skipped,
	Failed,
	SkippedLocalChanges,
	WouldCreate,
	WouldUpdate,
	WouldSkip,
}
