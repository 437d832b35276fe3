namespace TalleRex.Core.WebDavPortal.Dto.Appointments
{
    /// <summary>
    /// Asks for a call back instead of a booked slot; Urgency defaults to "business-impact" on the server.
    /// </summary>
    public class AppointmentEscalationRequestUi
    {
        public string InvitationToken { get; set; } = "";
        public string Reason { get; set; } = "";
        public string? Urgency { get; set; }
    }
}
