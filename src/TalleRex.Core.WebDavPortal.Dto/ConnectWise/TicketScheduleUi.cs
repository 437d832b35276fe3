namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    /// <summary>
    /// The appointment of a ticket; times are "HH:mm", empty when the entry has no fixed start.
    /// </summary>
    public class TicketScheduleUi
    {
        public DateOnly? Date { get; set; }
        public string Start { get; set; } = "";
        public string End { get; set; } = "";
        public string Tech { get; set; } = "";
        public bool Done { get; set; }
    }
}
