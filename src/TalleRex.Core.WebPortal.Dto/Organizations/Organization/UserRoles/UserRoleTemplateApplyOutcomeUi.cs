namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleTemplateApplyOutcomeUi
{
	/// <summary>
	/// Numbered 0 to 9 by position; the three Would members take 6 to 8.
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
	/// <summary>The push page's own: a WouldUpdate over local changes that the push would keep (not sent).</summary>
	Conflicted,
}
