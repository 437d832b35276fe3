namespace TalleRex.EnterpriseServer.Base.SchedulingInvitations
{
    /// <summary>
    /// The kind of booking a calendar slot holds; the portal's BookingTypeUi maps to it by name.
    /// No caller names a member yet.
    /// </summary>
    public enum BookingType
    {
    }
}
