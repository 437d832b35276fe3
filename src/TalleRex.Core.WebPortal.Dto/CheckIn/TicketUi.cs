/*
 * A ticket reference with a required string Id and an optional summary.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class TicketUi
    {
        public required string Id { get; set; }

        public string? Summary { get; set; }
    }
}
