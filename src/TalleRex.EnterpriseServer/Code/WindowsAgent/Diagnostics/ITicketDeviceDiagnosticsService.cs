using TalleRex.EnterpriseServer.Base.SchedulingGroups;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;

/// <summary>
/// Requests diagnostics from the devices of a ticket's contact. esBotService's controller passes its calls on to it.
/// </summary>
public interface ITicketDeviceDiagnosticsService
{
    Task<TicketDeviceDiagnosticsResult> RequestTicketDeviceDiagnostics(int ticketId, TicketDiagnosticsLevel level, string requestedBy);
}
