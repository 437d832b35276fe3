namespace TalleRex.Core.WebDavPortal.Client.Services
{
    /// <summary>
    /// How an appointment link was used: a slot booked, a booking moved, or a call back asked for.
    /// </summary>
    public enum AppointmentOutcome
    {
        Booked,
        Rescheduled,
        Escalated,
    }
}
