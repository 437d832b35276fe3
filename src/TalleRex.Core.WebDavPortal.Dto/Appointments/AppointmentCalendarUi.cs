/*
 * Lists appointment slots; Slots starts as an empty array rather than null.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Appointments
{
    public class AppointmentCalendarUi
    {
        public AppointmentSlotUi[] Slots { get; set; } = [];
    }
}
