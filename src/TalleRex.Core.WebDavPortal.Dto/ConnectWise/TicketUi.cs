/*
 * Full ticket view: identity, summary, status and priority, classification, contact and
 * description, an activity list, optional assignee and schedule, creation and update times, and
 * escalation state.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public class TicketUi
    {
        public int Id { get; set; }
        public string Summary { get; set; } = "";
        public TicketStatusUi Status { get; set; }
        /// <summary>
        /// Defaults to Medium rather than the zero value Low.
        /// </summary>
        public TicketPriorityUi Priority { get; set; } = TicketPriorityUi.Medium;
        public string Board { get; set; } = "";
        public string Type { get; set; } = "";
        public string Subtype { get; set; } = "";
        public string Contact { get; set; } = "";
        public string Description { get; set; } = "";
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        public List<TicketActivityUi> Activity { get; set; } = [];
        public AssigneeUi? AssignedTo { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset UpdatedAt { get; set; }
        public TicketScheduleUi? Schedule { get; set; }
        public bool Escalated { get; set; }
        public DateTimeOffset? EscalatedAt { get; set; }
    }
}
