namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// What applying (or previewing) a role template did to one organization.
/// </summary>
public enum UserRoleTemplateApplyOutcome
{
    Created,
    Updated,
    Unchanged,
    Skipped,
    Failed,
    SkippedLocalChanges,
    WouldCreate,
    WouldUpdate,
    WouldSkip
}
