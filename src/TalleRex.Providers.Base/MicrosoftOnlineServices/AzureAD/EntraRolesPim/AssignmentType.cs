namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

/// <summary>
/// Kind of a PIM assignment: role instances are Eligible or Active, group instances Eligibility or Assigned.
/// The first members follow the portal's RoleAssignmentType.
/// </summary>
public enum AssignmentType
{
    Eligible,
    Assignment,
    Active,
    ActiveNow,
    Assigned,
    Eligibility
}
