namespace TalleRex.EnterpriseServer.Base.SchedulingGroups;

/// <summary>
/// Scheduling groups: ticket device diagnostics result (a result of esBotService; no caller reads its members yet).
/// </summary>
public class TicketDeviceDiagnosticsResult
{
}
