using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

/// <summary>
/// One directory role assignment or eligibility instance of a user (Entra PIM).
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
    public AssignmentType? AssignmentType { get; set; }
    public string ScheduleId { get; set; }
}
