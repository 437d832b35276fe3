namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

/// <summary>
/// The kind of a PIM assignment: a directory role's active or eligible assignment, or a
/// group's assigned (member/owner) or eligibility assignment.
/// </summary>
public enum AssignmentType
{
    Active,
    Eligible,
    Assigned,
    Eligibility
}
