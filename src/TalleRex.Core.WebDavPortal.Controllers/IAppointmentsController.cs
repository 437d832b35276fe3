namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Appointments;

    /// <summary>
    /// Actions of the WebDavPortal server's AppointmentsController (booking through an invitation link), called by the client through its proxy.
    /// </summary>
    public interface IAppointmentsController
    {
        Task<AppointmentInvitationUi> GetInvitation(string invitationToken);

        Task<AppointmentCalendarUi> GetCalendar(string invitationToken);

        Task<AppointmentInvitationUi> Book(AppointmentBookingRequestUi request);

        Task<bool> Escalate(AppointmentEscalationRequestUi request);
    }
}
