/*
 * One point within a time entry, linked to it by TimeEntryId, with time, type, site, IP, comment,
 * editor, last update, and lists of tickets and customers.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class TimeEntryPointUi
    {
        public int Id { get; set; }
        public int TimeEntryId { get; set; }

        public DateTimeOffset Date { get; set; }

        public TimeEntryPointTypeUi Type { get; set; }
        public SiteUi Site { get; set; }       
        public string? IpAddress { get; set; }
        public string? Comment { get; set; }
        public int? EditorId { get; set; }

        public string? EditorName { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        /// <summary>
        /// Tickets and Customers both start as empty lists.
        /// </summary>
        public List<TicketUi> Tickets { get; set; } = new List<TicketUi>();
        

        public List<CustomerUi> Customers { get; set; } = new List<CustomerUi>();
    }
}
