namespace TalleRex.EnterpriseServer.Base.SchedulingInvitations
{
    /// <summary>
    /// The slots an invitation's technician can offer, in the customer's time zone.
    /// </summary>
    public class CalendarData
    {
        public CalendarSlot[] AvailableSlots { get; set; }
        public string TimeZone { get; set; }
        public string TechnicianId { get; set; }
        public string TechnicianName { get; set; }
    }
}
