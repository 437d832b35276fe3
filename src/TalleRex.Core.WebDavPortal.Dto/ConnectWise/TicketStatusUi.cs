/*
 * Ticket statuses numbered 0 to 5, so an unset status is New.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public enum TicketStatusUi
    {
        New,
        InProgress,
        Scheduled,
        Waiting,
        Resolved,
        Closed
    }
}
