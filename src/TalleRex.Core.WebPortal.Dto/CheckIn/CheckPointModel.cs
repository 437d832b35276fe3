/*
 * One check-in point as shown to a client: time, type, site, IP, comment, customers and tickets as
 * text, editor, last update, hours and approval state.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public class CheckPointModel
    {
        public int Id { get; set; }
        public DateTimeOffset Date { get; set; }

        public TimeEntryPointTypeUi Type { get; set; }
        public SiteUi? Site { get; set; }
        public string? IpAddress { get; set; }
        public string? Comment { get; set; }
        /// <summary>
        /// Customers and Tickets are single strings here, whereas TimeEntryPointUi holds them as
        /// lists.
        /// </summary>
        public string? Customers { get; set; }
        public string? Tickets { get; set; }

        public int? EditorId { get; set; }

        public string? EditorName { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        /// <summary>
        /// Defaults to zero hours when not set.
        /// </summary>
        public TimeSpan Hours { get; set; } = TimeSpan.Zero;

        public bool HasPendingApprovalRequest { get; set; }

        public string? ApprovalStatus { get; set; }

        public int? ApprovalRequestId { get; set; }
    }
}
