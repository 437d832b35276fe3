namespace TalleRex.EnterpriseServer.Base.SchedulingInvitations
{
    /// <summary>
    /// Where an invitation stands; the portal's SchedulingInvitationStatusUi maps to it by name.
    /// </summary>
    public enum SchedulingInvitationStatus
    {
        Cancelled,
        Expired
    }
}
