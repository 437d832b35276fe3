/*
 * Priority levels from Low (0) to Critical (3); the ticket request and view classes set Medium
 * explicitly.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public enum TicketPriorityUi
    {
        Low,
        Medium,
        High,
        Critical
    }
}
