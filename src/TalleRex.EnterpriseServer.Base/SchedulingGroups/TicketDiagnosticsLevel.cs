namespace TalleRex.EnterpriseServer.Base.SchedulingGroups;

/// <summary>
/// Depth of the device diagnostics run for a ticket. No caller names a member yet (the portal's
/// TicketDiagnosticsLevelUi has none either).
/// </summary>
public enum TicketDiagnosticsLevel
{
}
