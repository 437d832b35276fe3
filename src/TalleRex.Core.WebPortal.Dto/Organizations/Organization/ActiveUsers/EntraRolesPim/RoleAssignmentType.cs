namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum RoleAssignmentType
{
    Eligible,
    Assignment,
    Active,
    ActiveNow,
}
