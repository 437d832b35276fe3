/*
 * Request to create a ticket; summary and description start empty and priority starts at Medium
 * rather than the zero value Low.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public class CreateTicketRequestUi
    {
        public string Summary { get; set; } = "";
        public string Description { get; set; } = "";
        public TicketPriorityUi Priority { get; set; } = TicketPriorityUi.Medium;
    }
}
