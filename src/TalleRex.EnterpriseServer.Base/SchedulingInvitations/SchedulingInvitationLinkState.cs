namespace TalleRex.EnterpriseServer.Base.SchedulingInvitations
{
    /// <summary>
    /// What looking up an invitation link found: a usable invitation, an expired one, a link
    /// whose use limit is reached, or no invitation at all.
    /// </summary>
    public enum SchedulingInvitationLinkState
    {
        Found,
        Expired,
        LimitReached,
        Invalid
    }
}
