namespace TalleRex.EnterpriseServer.Base.SchedulingInvitations
{
    /// <summary>
    /// Where an invitation stands; the portal's SchedulingInvitationStatusUi maps to it by name. Pending waits for the
    /// customer's choice, Scheduled holds a booked appointment, Escalated was handed back to a technician by the customer,
    /// Closed was ended from the customer's ticket (its appointment removed).
    /// </summary>
    public enum SchedulingInvitationStatus
    {
        Cancelled,
        Expired,
        Pending,
        Scheduled,
        Escalated,
        Closed
    }
}
