/*
 * Ticket list filters from All (0, the default) to Closed (4).
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public enum TicketFilterUi
    {
        All,
        Open,
        Scheduled,
        Waiting,
        Closed
    }
}
