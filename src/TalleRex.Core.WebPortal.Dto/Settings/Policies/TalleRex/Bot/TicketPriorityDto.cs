namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum TicketPriorityDto
{
    Priority1,
    Priority2,
    Priority3,
    Priority4,
    Priority5,
}
