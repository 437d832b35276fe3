/*
 * A time slot bounded by UTC start and end times.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Appointments
{
	public class AppointmentSlotUi
    {
        public DateTime StartUtc { get; set; }
        public DateTime EndUtc { get; set; }
    }
}
