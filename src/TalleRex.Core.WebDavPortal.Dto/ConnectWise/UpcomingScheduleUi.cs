namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    /// <summary>
    /// An upcoming appointment on one of the customer's tickets; times are "HH:mm", End empty when open.
    /// </summary>
    public class UpcomingScheduleUi
    {
        public int TicketId { get; set; }
        public string Summary { get; set; } = "";
        public DateOnly Date { get; set; }
        public string Start { get; set; } = "";
        public string End { get; set; } = "";
        public string Tech { get; set; } = "";
    }
}
