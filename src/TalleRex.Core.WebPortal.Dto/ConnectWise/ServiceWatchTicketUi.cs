namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    /// <summary>
    /// A ticket listed in a service watch detail (missed, follow-ups, old tickets).
    /// </summary>
    public sealed class ServiceWatchTicketUi
    {
        public string TicketId { get; set; } = string.Empty;
        public string Summary { get; set; } = string.Empty;
        public string Priority { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        public string Contact { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public string Board { get; set; } = string.Empty;
        public string DateEntered { get; set; } = string.Empty;
        public int AgeDays { get; set; }
        /// <summary>
        /// True when the ticket went over its limit.
        /// </summary>
        public bool IsExceeded { get; set; }
    }
}
