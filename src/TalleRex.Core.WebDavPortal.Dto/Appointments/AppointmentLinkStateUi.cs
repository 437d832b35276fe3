/*
 * Appointment link states, valued by position from Active (0) to LimitReached (6).
 */
namespace TalleRex.Core.WebDavPortal.Dto.Appointments
{
    public enum AppointmentLinkStateUi
	{
		Active,
		Invalid,
		Expired,
		Cancelled,
		TicketClosed,
		NotFound,
		LimitReached
	}
}
