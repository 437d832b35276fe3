using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

/// <summary>
/// One PIM group membership instance: Assigned ones carry AssignmentScheduleId, Eligibility ones EligibilityScheduleId.
/// </summary>
public class GroupAssignment
{
    public string Id { get; set; }
    public string UserPrincipalId { get; set; }
    public string UserPrincipalName { get; set; }
    public string GroupId { get; set; }
    public string GroupDisplayName { get; set; }
    public DateTimeOffset? StartDateTime { get; set; }
    public DateTimeOffset? EndDateTime { get; set; }
    public AssignmentType AssignmentType { get; set; }
    public string AssignmentScheduleId { get; set; }
    public string EligibilityScheduleId { get; set; }
}
