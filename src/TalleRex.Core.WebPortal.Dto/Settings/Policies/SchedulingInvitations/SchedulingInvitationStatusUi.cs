namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name. Mapped by name from the
/// Enterprise Server's SchedulingInvitationStatus, so it holds every member of it.
/// </summary>
public enum SchedulingInvitationStatusUi
{
    Cancelled,
    Expired,
    Pending,
    Scheduled,
    Escalated,
    Closed,
}
