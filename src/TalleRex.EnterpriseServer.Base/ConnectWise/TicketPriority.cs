namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>
/// ConnectWise ticket priority a scheduling group acts on; members match the portal's TicketPriority.
/// </summary>
public enum TicketPriority
{
    Priority1,
    Priority2,
    Priority3,
    Priority4,
    Priority5,
}
