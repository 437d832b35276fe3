/*
 * Data holders for a service-watch view: a summary of totals plus one metrics row per technician.
 * Both Summary and Technicians are initialized, so neither is null on a new instance, and the
 * summary reuses MemberCountMetricUi from the sentiment types.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public sealed class ServiceWatchDataUi
    {
        public ServiceWatchSummaryUi Summary { get; set; } = new();
        public List<ServiceWatchTechnicianMetricsUi> Technicians { get; set; } = new();
    }

    public sealed class ServiceWatchSummaryUi
    {
        public int MissedTotal { get; set; }
        public int FollowUpsTotal { get; set; }
        public int EscalationsTotal { get; set; }
        public int OldTicketsCurrent { get; set; }
        public int OldTicketsCrossed { get; set; }
        public int OldTicketsBacklog { get; set; }
        /// <summary>
        /// Starts as an empty list; each entry carries an identifier, a name, an optional user id
        /// and a count.
        /// </summary>
        public List<MemberCountMetricUi> FollowUpExceededTechs { get; set; } = new();
    }

    public sealed class ServiceWatchTechnicianMetricsUi
    {
        public string MemberIdentifier { get; set; } = string.Empty;
        public string MemberName { get; set; } = string.Empty;
        public int? UserId { get; set; }
        public int Missed { get; set; }
        public int FollowUps { get; set; }
        public int OldCurrent { get; set; }
        public int OldCrossed { get; set; }
        public int TouchPoints { get; set; }
        public int DistinctTickets { get; set; }
        /// <summary>
        /// Stored as given and not computed here from TouchPoints and DistinctTickets; whoever
        /// fills the row sets all three.
        /// </summary>
        public double AvgTouchpoints { get; set; }
        public int Escalations { get; set; }
    }
}
