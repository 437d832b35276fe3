namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

/// <summary>
/// An active or eligible PIM instance of an Entra directory role for a user. ScheduleId is the
/// role assignment or eligibility schedule the instance belongs to; EndDateTime is null for a
/// permanent assignment.
/// </summary>
public class EntraRoleAssignment
{
    public string Id { get; set; }
    public string UserPrincipalId { get; set; }
    public string UserPrincipalName { get; set; }
    public string RoleDefinitionId { get; set; }
    public string RoleDisplayName { get; set; }
    public DateTimeOffset? StartDateTime { get; set; }
    public DateTimeOffset? EndDateTime { get; set; }
    public AssignmentType AssignmentType { get; set; }
    public string ScheduleId { get; set; }
}
