namespace TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum TicketPriority
{
    Priority1,
    Priority2,
    Priority3,
    Priority4,
    Priority5,
}
