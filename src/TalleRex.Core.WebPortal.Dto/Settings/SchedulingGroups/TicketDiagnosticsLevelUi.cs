namespace TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum TicketDiagnosticsLevelUi
{
}
